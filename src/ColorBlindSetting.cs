/*
 * One colour-blindness option label. Its owner sets a flag through EnableColor or DisableColor,
 * and each frame the text colour eases toward the owner's enabled or disabled colour.
 */
using UnityEngine;

public class ColorBlindSetting : MonoBehaviour
{
	public COLORBLINDNESS_SETTING settingValue;
	public ColorBlindnessSettings settings;
	public int paletteIndex;
	public TextMesh settingText;
	public float colorLerpSpeed;
	public Transform icon;

	private bool _colorIsEnabled;
	private Color _colorTarget;

	private void Update()
	{
		_colorTarget = _colorIsEnabled ? settings.enabledColor : settings.disabledColor;
		// A fixed factor per frame closes that share of the remaining gap, so with a speed of 0.1
		// the colour covers 10% of what is left each frame, tied to frame rate.
		settingText.color = Color.Lerp(settingText.color, _colorTarget, colorLerpSpeed);
	}

	public void EnableColor()
	{
		_colorIsEnabled = true;
	}

	public void DisableColor()
	{
		_colorIsEnabled = false;
	}
}
