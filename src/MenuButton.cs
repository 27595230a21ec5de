using UnityEngine;

/// <summary>
/// A clickable menu entry (it needs a collider): a cursor press triggers its action of the menu
/// graph, unless the button is disabled.
/// </summary>
public class MenuButton : MonoBehaviour {
	public MenuActionPair action;

	void OnCursorDown() {
		// Messages reach disabled components too, so the check is made here.
		if (!enabled)
			return;

		Settings<MenuSettings>.Instance.Trigger(action);
	}
}
