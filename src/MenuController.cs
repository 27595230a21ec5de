using UnityEngine;

/// <summary>
/// Base of the screens that show one menu of the menu graph with their own buttons. It subscribes
/// to MenuSettings, gets OnMenuChanged for every menu shown and OnActionSelected for every action
/// triggered.
/// </summary>
public abstract class MenuController : MonoBehaviour {
	public MenuActionPair menu;
	public MenuButton[] buttons;

	/// <summary>
	/// The node of this controller's own menu.
	/// </summary>
	protected MenuNode menuNode {
		get { return menu.GetMenuNode(); }
	}

	void Start() {
		Settings<MenuSettings>.Subscribe(this);
		Initialize();
	}

	void OnDestroy() {
		Settings<MenuSettings>.Unsubscribe(this);
	}

	public virtual void Initialize() {
	}

	public virtual void OnMenuChanged(MenuNode menu) {
	}

	public virtual void OnActionSelected(MenuActionNode action) {
	}

	private void OnMenuActionSelected(MenuActionNode action) {
		OnActionSelected(action);
	}
}
