/*
 * Offers a starting checkpoint based on the profile's most recent score. Construct picks the
 * checkpoint level and shows it. Selecting setLevelAction raises the checkpoint achievement event,
 * sets that level as the profile's start level, and triggers the inherited escapeAction.
 */
using UnityEngine;
using System.Collections;

public class CheckpointModalContent : ModalContent 
{
	public TextMesh levelText;

	public MenuActionPair setLevelAction;

	private int _checkPointLevel;
	private PlayerProfile _profile { get { return ProfileManager.GetCurrentProfile(); } }
	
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
		base.Initialize();
	}

	public override IEnumerator Construct ()
	{
		ScoreData data = _profile.GetMostRecentScoreData();

		// Picks the highest of 25, 50 and 75 reached, never going below 25: a levelReached of 60
		// gives 50, and 10 still gives 25.
		_checkPointLevel = 25;
		if (data.levelReached >= 50)
		{
			_checkPointLevel = 50;
		}
		if (data.levelReached >= 75)
		{
			_checkPointLevel = 75;
		}

		levelText.text = _checkPointLevel.ToString();

		yield return StartCoroutine(base.Construct());
	}

	public override IEnumerator Deconstruct ()
	{
		yield return StartCoroutine(base.Deconstruct());
	}

	public void OnMenuActionSelected (MenuActionNode action)
	{
		if (setLevelAction.actionId == action.id)
		{
			Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.SetStartingCheckpoint);

			_profile.SetStartLevel(_checkPointLevel);
			Settings<MenuSettings>.Instance.Trigger(escapeAction);
		}
	}
}
