using UnityEngine;

/// <summary>
/// Pop-up for an unlocked achievement. Shows the title for displayTime seconds, then destroys its
/// object, which lets GlobalHudSettings show the next one.
/// </summary>
public class AchievementUnlocked : MonoBehaviour
{
	public TextMesh titleText;
	public float displayTime = 3f;

	void Start()
	{
		Destroy(gameObject, displayTime);
	}

	public void SetTitle(string title)
	{
		titleText.text = title;
	}
}
