using System;
using UnityEngine;

/// <summary>
/// Names one menu, or one action of that menu, of the menu graph held by MenuSettings. An action
/// is looked up inside the menu named by menuId, so both ids are set for an action.
/// </summary>
[Serializable]
public class MenuActionPair
{
	public string menuId;
	public string actionId;

	public MenuNode GetMenuNode()
	{
		return Settings<MenuSettings>.Instance.GetMenuById(menuId);
	}

	/// <summary>
	/// The action, or null when the menu or the action does not exist.
	/// </summary>
	public MenuActionNode GetActionNode()
	{
		MenuNode menu = GetMenuNode();
		if (menu == null)
			return null;

		return menu.GetActionById(actionId);
	}
}
