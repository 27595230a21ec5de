using UnityEngine;

/// <summary>
/// A menu action node.
/// </summary>
[System.Serializable]
public class MenuActionNode : Node
{
	[HideInInspector] public string	parentId;			// id of parent node
	[HideInInspector] public string	destinationId;		// id of destination node

	/// <summary>
	/// Construct the class with a unique id.
	/// </summary>
	public MenuActionNode(MenuNode parent, string name) : base(name)
	{
		// Keeps only the parent's id, not a reference to it; a null parent throws here.
		parentId = parent.id;
	}
	
	/// <summary>
	/// Check for the absence of a destination id.
	/// </summary>
	/// <returns><c>true</c> if the destination id is null or empty; otherwise, <c>false</c>.</returns>
	public bool hasNoDestination { get { return destinationId == null || destinationId == string.Empty; } }
}
