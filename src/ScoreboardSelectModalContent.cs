/*
 * Modal for choosing which game mode's leaderboards to view. While it exists it is subscribed to
 * MenuSettings. When a menu action arrives, it finds the leaderboard mode whose select action has
 * that ID and tells LeaderboardSettings to load that mode's boards.
 */
using UnityEngine;
using System.Collections;

public class ScoreboardSelectModalContent : ModalContent
{
	public MenuActionPair normalScoreboard;
	public GameObject unlockTip;
	public ModalTipCycler tipCycler;

	private PlayerProfile _profile
	{
		get
		{
			return ProfileManager.GetCurrentProfile();
		}
	}

	private IntakeMenuController _intakeMenu
	{
		get
		{
			return Settings<GlobalReferenceSettings>.Instance.intakeMenu;
		}
	}

	private GlobalHudSettings _hudSettings
	{
		get
		{
			return Settings<GlobalHudSettings>.Instance;
		}
	}

	private LeaderboardSettings _leaderboardSettings
	{
		get
		{
			return Settings<LeaderboardSettings>.Instance;
		}
	}

	private void Start()
	{
		// Paired with the unsubscribe in OnDestroy, so the registration lasts exactly as long as
		// the object.
		Settings<MenuSettings>.Subscribe(this);
	}

	private void OnDestroy()
	{
		Settings<MenuSettings>.Unsubscribe(this);
	}

	public override void Initialize()
	{
		base.Initialize();
	}

	public override IEnumerator Construct()
	{
		yield return StartCoroutine(base.Construct());
		// Adds a half-second pause after the base construction before Construct finishes.
		yield return new WaitForSeconds(0.5f);
	}

	public override IEnumerator Deconstruct()
	{
		yield return StartCoroutine(base.Deconstruct());
	}

	public void OnMenuActionSelected(MenuActionNode action)
	{
		string actionId = action.id;
		// The first mode whose select action ID matches wins. An ID with no match loads nothing.
		foreach (ModeLeaderboardInfo modeInfo in _leaderboardSettings.modeLeaderboardInfos)
		{
			if (actionId == modeInfo.scoreboardSelectPair.actionId)
			{

				string modeName = modeInfo.scoreboardSelectPair.GetActionNode().name;
				if (modeInfo.scoreboardSelectPair.actionId == normalScoreboard.actionId)
				{
					modeName = string.Empty; ;
				}

				_leaderboardSettings.SetBoardsToLoad(modeInfo.levelType);
				break;
			}
		}
	}
}
