using UnityEngine;

/// <summary>
/// Base of a group of options of which one is chosen. A press on a RadioButtonDisplay is reported
/// here; the RadioButton on the display's object becomes the chosen one if it is available.
/// </summary>
public abstract class RadioButtons : MonoBehaviour
{
	[SerializeField]
	protected RadioButton[] radioButtons;
	protected RadioButton _activePosition;
	protected bool _isInitialized;

	/// <summary>
	/// Picks the chosen option from the saved value and shows the group.
	/// </summary>
	public virtual void Initialize()
	{
	}

	/// <summary>
	/// Called after the chosen option changed by a press.
	/// </summary>
	public virtual void OnButtonPressed()
	{
	}

	/// <summary>
	/// Shows the chosen option as active and every other one as inactive.
	/// </summary>
	protected void ResetDisplay()
	{
		foreach (RadioButton rb in radioButtons)
		{
			if (rb == _activePosition)
			{
				rb.SetActive();
			}
			else
			{
				rb.SetInactive();
			}
		}
	}

	public void ReportButtonPressed(RadioButtonDisplay display)
	{
		RadioButton pressed = display.GetComponent<RadioButton>();
		// Presses before Initialize and on unavailable options change nothing.
		if (!_isInitialized || pressed == null || !pressed.isAvailable)
		{
			return;
		}

		_activePosition = pressed;
		ResetDisplay();
		OnButtonPressed();
	}
}
