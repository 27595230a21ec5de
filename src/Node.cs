using UnityEngine;
using System;

/// <summary>
/// Base class for dialogue node types
/// </summary>
[System.Serializable]
public class Node
{
	public string			name;					// node name
	[HideInInspector] public Rect position;			// position of this node
	[SerializeField] private string					_id;				// unique identifier

	/// <summary>
	/// Construct the class with a unique id.
	/// </summary>
	public Node(string name)
	{
		this.name = name;
		GenerateId();
	}
	
	/// <summary>
	/// Generates a new unique identifier.
	/// </summary>
	private void GenerateId() { _id = Guid.NewGuid().ToString(); }

	public string id
	{
		get 
		{
			// A deserialized node can arrive with an empty id, so one is made on first read and
			// then stays fixed.
			if (_id == string.Empty)
			{
				GenerateId();
			}

			return _id;
		}
	}
}
