/*
 * On each enable, fills the fixed slots first with the profile's recent achievements in order.
 * Remaining slots get random achievements whose guid is not yet shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewAchievementSection : MonoBehaviour
{
	public NewAchievementListItem[] items;
	
	// Use this for initialization
	void OnEnable ()
	{
		List<string> added = new List<string>();
		foreach (AchievementInfo info in ProfileManager.GetCurrentProfile().recentAchievements) {
			items[added.Count].Populate(info.achievement);
			added.Add (info.achievement.guid);
			if (added.Count >= items.Length) {
				return;
			}
		}
		
		// Draws repeat until enough distinct guids exist, so this needs at least as many
		// achievements as slots.
		while (added.Count < items.Length) {
			Achievement achievement = Settings<AchievementSettings>.Instance.GetRandomAchievement();
			if (added.Contains(achievement.guid)) {
				continue;
			}
			items[added.Count].Populate(achievement);
			added.Add(achievement.guid);
		}
	}
}
