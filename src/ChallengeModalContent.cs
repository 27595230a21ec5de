/*
 * Drives the challenge-mode menu. On Initialize, each configured mode's info tag is updated and
 * its button is unlocked or locked according to the current profile, with a rank badge shown only
 * once the mode has a recorded level. Between Start and OnDestroy the component is subscribed to
 * MenuSettings, and OnMenuActionSelected records and starts the mode whose action id matches.
 */
using UnityEngine;
using System.Collections;

public class ChallengeModalContent : ModalContent 
{
	private PlayerProfile _profile { get { return ProfileManager.GetCurrentProfile(); } }
	private IntakeMenuController _intakeMenu { get { return Settings<GlobalReferenceSettings>.Instance.intakeMenu; } }
	private GlobalHudSettings _hudSettings { get { return Settings<GlobalHudSettings>.Instance; } }

	public ChallengeModeInfo[] challengeModes;

	public GameObject unlockTip;

	public ModalTipCycler tipCycler;

	void Start ()
	{
		Settings<MenuSettings>.Subscribe(this);
	}

	void OnDestroy ()
	{
		Settings<MenuSettings>.Unsubscribe(this);
	}

	public override void Initialize ()
	{
		CheckChallengeModeDisplayStates();
		tipCycler.Initialize();
		
		base.Initialize();
	}

	public override IEnumerator Construct ()
	{
		yield return StartCoroutine(base.Construct());
		// Holds the coroutine an extra half second after the base construction finishes.
		yield return new WaitForSeconds(.5f);
	}

	public override IEnumerator Deconstruct ()
	{
		yield return StartCoroutine(base.Deconstruct());
	}

	public void OnMenuActionSelected (MenuActionNode action)
	{
		string actionId = action.id;
		// The loop does not break, so every mode sharing the selected action id is handled. The
		// Pro type starts the regular game through StartGame instead of StartChallenge.
		foreach (ChallengeModeInfo mode in challengeModes)
		{
			if (actionId == mode.challenge.actionId)
			{
				_hudSettings.SetMenuMode();

				_profile.SetLastChallengeModePlayed(mode.type);

				if (mode.type == LevelType.Pro)
				{
					_intakeMenu.StartGame();
				}
				else
				{
					_intakeMenu.StartChallenge(mode.type);
				}
			}
		}
	}	

	private void CheckChallengeModeDisplayStates ()
	{
		foreach (ChallengeModeInfo cmi in challengeModes)
		{
			cmi.infoTag.UpdateWithNewChallenge(cmi.type);
			if (_profile.CheckIfBonusLevelUnlocked(cmi.type))
			{
				cmi.menuButton.Unlock();

				int highestLevel = _profile.GetHighestLevelByBonusLevelType(cmi.type);

				// A highest level of 0 leaves nothing to rate, so the badge is hidden rather than
				// given a rating.
				if (highestLevel == 0)
				{
					cmi.progressBadge.gameObject.SetActive(false);
				}else{
					string rating = Settings<ScoreSettings>.Instance.GetRating(highestLevel, cmi.type);
					cmi.progressBadge.SetRank(rating);
				}
			}else{
				cmi.menuButton.Lock();
				cmi.progressBadge.gameObject.SetActive(false);
			}
		}
	}
}

[System.Serializable]
public class ChallengeModeInfo
{
	public MenuActionPair challenge;
	public LevelType type;
	public ChallengeButton menuButton;
	public InfoTag infoTag;
	public ChallengeProgressBadge progressBadge;
	public TextMesh rankText;
}
