using UnityEngine;

/// <summary>
/// One option of a RadioButtons group, on the same object as the RadioButtonDisplay that is
/// clicked. data holds the option's value; the indicator shows while the option is chosen and the
/// label's colour tells whether it can be chosen.
/// </summary>
public class RadioButton : MonoBehaviour
{
	public GenericVariable data;
	public TextMesh text;
	public Renderer indicator;
	public Color availableColor = Color.white;
	public Color unavailableColor = new Color(1, 1, 1, 0.25f);

	private bool _isActive;
	private bool _isAvailable = true;

	public bool isAvailable
	{
		get { return _isAvailable; }
	}

	public void SetActive()
	{
		_isActive = true;
		CheckActive();
	}

	public void SetInactive()
	{
		_isActive = false;
		CheckActive();
	}

	/// <summary>
	/// Shows the indicator when this option is the chosen one.
	/// </summary>
	public void CheckActive()
	{
		indicator.enabled = _isActive;
	}

	public void MakeAvailable()
	{
		_isAvailable = true;
		text.color = availableColor;
	}

	public void MakeUnavailable()
	{
		_isAvailable = false;
		text.color = unavailableColor;
	}

	/// <summary>
	/// Makes the label fully transparent until its colour is set again.
	/// </summary>
	public void HideText()
	{
		Color c = text.color;
		c.a = 0;
		text.color = c;
	}
}
