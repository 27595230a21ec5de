/*
 * Settings button that resets all profiles and clears the scoreboards. It then plays the start
 * track of the profile that is current after the reset, and confirms its modal.
 */
using UnityEngine;

public class ClearProgression : SettingsButton
{
	public ConfirmationModalContent confirmModal;

	public override void Activate()
	{
		ProfileManager.ResetProfiles();
		Settings<LeaderboardSettings>.Instance.ClearScoreboards();

		Settings<MusicSettings>.Instance.PlaySong(ProfileManager.GetCurrentProfile().GetStartTrack());
		confirmModal.Confirm();
	}
}
