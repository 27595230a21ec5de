using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the menu graph (menus with their actions, an action leading to its destination menu) and
/// the menu on show. Subscribers get OnMenuActionSelected(MenuActionNode) when an action is
/// triggered and OnMenuChanged(MenuNode) when another menu is shown.
/// </summary>
public class MenuSettings : Settings<MenuSettings>
{
	public List<MenuNode> menus = new List<MenuNode>();

	private MenuNode _currentMenu;
	private MenuNode _referer;
	// Menus left for a deeper one, most recent last; going back to the last one takes it off.
	private List<MenuNode> _history = new List<MenuNode>();

	/// <summary>
	/// The menu the current one was reached from; null after ClearReferer.
	/// </summary>
	public MenuNode referer
	{
		get { return _referer; }
	}

	/// <summary>
	/// Tells the subscribers about the action, then shows its destination menu if it has one.
	/// </summary>
	public void Trigger(MenuActionPair action)
	{
		MenuActionNode node = action.GetActionNode();
		if (node == null)
			return;

		NotifySubscribers("OnMenuActionSelected", node);

		MenuNode destination = GetMenuById(node.destinationId);
		if (destination != null)
		{
			TriggerMenu(destination);
		}
	}

	/// <summary>
	/// Shows a menu: the menu on show becomes the referer and is kept for GetLastMenu, unless the
	/// new menu is the one GetLastMenu gives (going back), which is then taken off.
	/// </summary>
	public void TriggerMenu(MenuNode menu)
	{
		if (menu == null)
			return;

		if (_history.Count > 0 && _history[_history.Count - 1] == menu)
		{
			_history.RemoveAt(_history.Count - 1);
		}
		else if (_currentMenu != null && _currentMenu != menu)
		{
			_history.Add(_currentMenu);
		}

		if (_currentMenu != menu)
		{
			_referer = _currentMenu;
		}
		_currentMenu = menu;

		NotifySubscribers("OnMenuChanged", menu);
	}

	public MenuNode GetMenuById(string id)
	{
		foreach (MenuNode menu in menus)
		{
			if (menu.id == id)
				return menu;
		}

		return null;
	}

	/// <summary>
	/// The menu shown before the current one, or null at the first menu.
	/// </summary>
	public MenuNode GetLastMenu()
	{
		if (_history.Count == 0)
			return null;

		return _history[_history.Count - 1];
	}

	public void ClearReferer()
	{
		_referer = null;
	}

	/// <summary>
	/// A modal was built for menu without going through TriggerMenu (a pause or result screen): it
	/// becomes the menu on show, with no message sent.
	/// </summary>
	public void MenuCreated(MenuNode menu)
	{
		_currentMenu = menu;
	}
}
