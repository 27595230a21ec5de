/*
 * Fills one achievement row. The checkmark and the description's color changer are switched on
 * only when the current profile has earned the achievement.
 */
using UnityEngine;

public class NewAchievementListItem : MonoBehaviour
{
	
	public Renderer checkMarkRenderer;
	public TextMesh descriptionText;
	public TextColorChanger descriptionTextColorChanger;
	
	// Use this for initialization
	public void Populate(Achievement ach)
	{
		bool isComplete = ProfileManager.GetCurrentProfile().CheckIfAchievementEarned(ach);
		checkMarkRenderer.enabled = isComplete;
		descriptionTextColorChanger.enabled = isComplete;
		
		descriptionText.text = ach.description;
	}
}
