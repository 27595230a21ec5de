using UnityEngine;

/// <summary>
/// Base of a component that answers the Buttons below it in the hierarchy.
/// </summary>
public abstract class ButtonManager : MonoBehaviour {
	public virtual void OnButtonClicked(Button button) {
	}
}
