/*
 * Shows the player's achievements: Initialize writes an earned-over-total header and instantiates
 * one list item per configured achievement, each filled from the current profile's info for it.
 * The header reads, for example, "3/10" when the profile has earned 3 of 10 configured
 * achievements. UpdateAchievement later refreshes the header and the matching item in place.
 * Construct resets the scrollbar to the top after the base construction.
 */
using UnityEngine;
using System.Collections;

public class AchievementModalContent : ModalContent 
{
	public TextMesh achievementProgressText;
	public ScrollableList achievementList;

	public AchievementListItem achListItemPrefab;

	public Scrollbar scrollbar;

	public override void Initialize () 
	{
		base.Initialize();
		PopulateHead();
		PopulateBody();
	}

	public override IEnumerator Construct ()
	{
		yield return StartCoroutine(base.Construct());
		scrollbar.currentValue = 0;
	}

	public override IEnumerator Deconstruct ()
	{
		yield return StartCoroutine(base.Deconstruct());
	}

	/// <summary>
	/// Items are matched by reference to the given achievement, and the loop stops at the first
	/// match; if none match, only the header changes.
	/// </summary>
	public void UpdateAchievement (Achievement ach)
	{
		UpdateAchievementProgressDisplay(GetAchievementProgressString());
		foreach (AchievementListItem ali in achievementList.list)
		{
			if (ali.achievement == ach)
			{
				ali.Initialize(ach, ProfileManager.GetCurrentProfile().GetAchievementInfo(ach));
				break;
			}
		}
	}

	private string GetAchievementProgressString ()
	{
		int num = GetCurrentAchievementProgress();
		int denom = GetTotalAchievementProgress();
		return num.ToString() + "/" + denom.ToString();
	}

	private int GetCurrentAchievementProgress ()
	{
		return _profile.GetEarnedAchievementCount();
	}

	private int GetTotalAchievementProgress ()
	{
		return Settings<AchievementSettings>.Instance.achievements.Count;
	}

	/// <summary>
	/// Read from ProfileManager on each use rather than cached, so every count comes from whichever
	/// profile is current at that moment.
	/// </summary>
	private PlayerProfile _profile { get { return ProfileManager.GetCurrentProfile(); } }

	private void PopulateBody ()
	{
		foreach (Achievement ach in Settings<AchievementSettings>.Instance.achievements)
		{
			AchievementListItem ali = (AchievementListItem)Instantiate(achListItemPrefab, transform.position, Quaternion.identity);
			ali.Initialize(ach, ProfileManager.GetCurrentProfile().GetAchievementInfo(ach));
			achievementList.AddListItem(ali);
		}
	}

	private void PopulateHead ()
	{
		UpdateAchievementProgressDisplay(GetAchievementProgressString());
	}

	private void UpdateAchievementProgressDisplay (string achievementProgress)
	{
		achievementProgressText.text = achievementProgress;
	}
}
