using UnityEngine;

/// <summary>
/// Input tuning: the scale applied to the mouse axes together with the profile's sensitivity.
/// </summary>
public class InputSettings : Settings<InputSettings>
{
	public float mouseSensitivityScale;
}
