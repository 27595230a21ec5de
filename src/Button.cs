using UnityEngine;

/// <summary>
/// A clickable object (it needs a collider): a cursor press calls OnButtonClicked on the nearest
/// ButtonManager on this object or above it. Managers tell buttons apart by name.
/// </summary>
public class Button : MonoBehaviour {

	void OnCursorDown() {
		Transform t = transform;
		while (t != null) {
			ButtonManager manager = t.GetComponent<ButtonManager>();
			if (manager != null) {
				manager.OnButtonClicked(this);
				return;
			}
			t = t.parent;
		}
	}
}
