/*
 * Drives a row of checkpoint markers used to choose the starting level. Initialize must be called
 * before Update does anything: it marks the profile's start level active and sets availability
 * from the highest level reached. After that, each frame, text colours follow availability. Lights
 * ease toward full for the active marker and toward zero for the others. Button presses move the
 * active marker, save the start level to the profile and refresh availability.
 */
using UnityEngine;

public class StartingLevelCheckpoints : MonoBehaviour {
	public Transform light;
	public CheckpointPosition[] positions;
	public Color availableColor;
	public Color unavailableColor;

	private CheckpointPosition _activePosition;

	private PlayerProfile _profile
	{
		get { return ProfileManager.GetCurrentProfile(); }
	}

	private bool _isInitialized;

	/// <summary>
	/// Sets the light alpha of every inactive marker to zero, so the lights start hidden.
	/// </summary>
	private void Awake () {
		ResetDisplay();
	}

	private void Update()
	{
		if (!_isInitialized) return;
		UpdateDisplays();
	}

	private void ResetDisplay()
	{
		foreach(CheckpointPosition position in positions)
			position.ResetDisplay();
	}

	private void UpdateDisplays ()
	{
		foreach(CheckpointPosition position in positions)
		{
			position.CheckActive();
			// Active markers have colorChanger enabled, so UpdateColor defers to it and ignores
			// this colour.
			Color newColor = position.isAvailable ? availableColor : unavailableColor;
			position.UpdateColor( newColor );

			// UpdateLight moves a third of the way per frame: 0, 0.33, 0.55, 0.70 toward 1.
			float newAlphaTarget = position == _activePosition ? 1f : 0f;
			position.UpdateLight( newAlphaTarget );
		}
	}

	public void Initialize()
	{
		int startLevel = _profile.GetStartLevel();

		foreach(CheckpointPosition p in positions)
		{
			if (startLevel == p.level)
			{
				_activePosition = p;
				p.SetActive();
			}
			else
			{
				p.SetInactive();
			}
		}

		// With no match, every marker light fades to zero until a button press on an available
		// marker sets an active one.
		if (_activePosition == null)
		{
			Debug.Log("No start level match was found.");	
		}
		

		UpdateCheckpointAvailability();
		// Runs after the availability update, so markers that are now inactive start with zero
		// light alpha.
		ResetDisplay();

		_isInitialized = true;
	}

	private void SetStartLevel ()
	{
		// The achievement fires only when the chosen level differs from the saved one. This method
		// needs _activePosition to be set.
		if (_profile.startLevel != _activePosition.level)
			Settings<AchievementSettings>.Instance.AchievementEvent( AchEventType.SetStartingCheckpoint );
		
		_profile.SetStartLevel(_activePosition.level);
	}

	public void UpdateCheckpointAvailability()
	{
		int maxLevel = _profile.highestLevelReached;

		foreach(CheckpointPosition position in positions)
		{
			position.CheckActive();

			// Levels up to and including highestLevelReached are available. For example, a highest
			// level of 12 unlocks markers at 1, 5 and 10, but not 15.
			if (position.level <= maxLevel)
			{

				position.MakeAvailable();
			}
			else
			{
				position.MakeUnavailable();
			}
		}
	}

	/// <summary>
	/// Pressing an unavailable button keeps the previous active position, but the loop has already
	/// marked that position inactive; the call below marks it active again. With none active
	/// (no start level match), it changes nothing.
	/// </summary>
	public void ReportButtonPressed(CheckpointButton button)
	{
		foreach(CheckpointPosition position in positions)
		{
			if (position.button == button && position.isAvailable)
			{
				_activePosition = position;
			}
			else
			{
				position.SetInactive();
			}
		}

		if (_activePosition == null) return;
		_activePosition.SetActive();
		SetStartLevel();
		UpdateCheckpointAvailability();
	}
}

[System.Serializable]
public class CheckpointPosition
{
	public bool isActive;
	public bool isAvailable;
	public int level;
	public Quad light;
	public Line line;
	public CheckpointButton button;
	public TextMesh text;
	public TextColorChanger colorChanger;

	/// <summary>
	/// The active state is shown through the colour changer. Inactive markers get plain colours
	/// from UpdateColor.
	/// </summary>
	public void CheckActive()
	{
		colorChanger.enabled = isActive;
	}

	public void SetActive()
	{
		isActive = true;
		CheckActive();
	}

	public void SetInactive()
	{
		isActive = false;
		CheckActive();
	}

	public bool CheckIfAvailable()
	{
		return isAvailable;
	}

	/// <summary>
	/// Availability also shows or hides the light quad's renderer.
	/// </summary>
	public void MakeAvailable()
	{
		isAvailable = true;
		light.renderer.enabled = true;
	}

	public void MakeUnavailable()
	{
		isAvailable = false;
		light.renderer.enabled = false;
	}

	public void ResetDisplay()
	{
		if (isActive) return;
		light.color = new Color( light.color.r, light.color.g, light.color.b, 0f );
	}

	public void UpdateColor( Color newColor)
	{ 
		if (colorChanger.enabled)
		{
			colorChanger.UpdateColor();
		}
		else
		{
			text.color = newColor;
	
			if (line != null)
				line.color = newColor;
		}
	}

	public void UpdateLight( float newAlphaTarget )
	{
		// Moves a fixed 33% of the way per call, so the fade speed depends on the frame rate.
		float a = Mathf.Lerp(light.color.a, newAlphaTarget, 0.33f);
		light.color = new Color( light.color.r, light.color.g, light.color.b, a );
	}
}
