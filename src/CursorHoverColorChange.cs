/*
 * On hover, shakes along the up axis, plays the hover sound and fades the quad from the current
 * player's palette colour to defaultColor over flashTime seconds. It hides the base OnCursorEnter
 * with new, so the base version runs only when called through a CursorHover reference.
 */
using UnityEngine;
using System.Collections;

public class CursorHoverColorChange : CursorHover
{
	public Quad quad;
	public Color defaultColor = Color.white;
	public float flashTime;
	
    public new void OnCursorEnter()
    {
        iTween.ShakeScale(gameObject, .2f * Vector3.up, .1f);
		
		// Stopping by name first makes a quick second hover restart the fade instead of running
		// two at once.
		StopCoroutine("Flash");
		StartCoroutine("Flash");
		Settings<SfxSettings>.Instance.PlaySound("ModalHover");
    }
	
	private IEnumerator Flash()
	{
		float timer = 0;
		
		while(timer < flashTime)
		{
			// The colour is looked up every frame, so a palette change during the fade is
			// followed.
			PaletteColorType colorType = Settings<ColorSettings>.Instance.playerColorId == 0 ?
                                        PaletteColorType.Player1 : PaletteColorType.Player2;
			Color playerColor = ColorManager.instance.GetCurrentPalette().GetColor(colorType);
			
			quad.color = Color.Lerp(playerColor, defaultColor, timer / flashTime);
			timer += Time.deltaTime;
			
			yield return 0;
		}
		
		quad.color = defaultColor;
	}
}
