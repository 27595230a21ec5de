/*
 * Switches a challenge entry between a locked and an unlocked look, setting the icon and text
 * colour, the icon texture, the hover component and both colliders. The texture goes on the shared
 * material, so every renderer that uses that material changes with it.
 */
using UnityEngine;

public class ChallengeButton : MonoBehaviour
{
	public Quad icon;
	public TextMesh text;
	public CursorHover hover;
	public Texture2D lockedTexture;
	public Texture2D unlockedTexture;
	public Color lockedColor;
	public Color unlockedColor;
	
	public void Unlock()
	{
		text.color = icon.color = unlockedColor;
		icon.renderer.sharedMaterial.mainTexture = unlockedTexture;
		hover.enabled = true;
		collider.enabled = text.collider.enabled = true;
	}
	
	public void Lock()
	{
		text.color = icon.color = lockedColor;
		icon.renderer.sharedMaterial.mainTexture = lockedTexture;
		// Lock removes the hover component outright, where Unlock only turns it back on.
		Destroy(hover);
		collider.enabled = text.collider.enabled = false;
	}
}
