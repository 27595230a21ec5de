/*
 * Holds a named menu node and its list of actions. New actions are created with this node as their
 * owner and appended, and lookups scan that list by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MenuNode : Node {
    [SerializeField]
    [HideInInspector]
    private bool _isValid = false;

    public List<MenuActionNode> actions = new List<MenuActionNode>();

    public bool isValid {
        get { return _isValid; }
    }

    public MenuNode(string name) : base(name) {
        // Only this constructor sets the flag, so a node whose serialized data lacks it reads as
        // invalid.
        _isValid = true;
    }

    public MenuActionNode AddNewElement(string name) {
        MenuActionNode action = new MenuActionNode(this, name);
        actions.Add (action);
        return action;
    }

    /// <summary>
    /// Returns the first action whose id matches, or null if none does.
    /// </summary>
    public MenuActionNode GetActionById(string id) {
        foreach (MenuActionNode action in actions) {
            if (action.id == id)
                return action;
        }

        return null;
    }
}
