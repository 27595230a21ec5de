using UnityEngine;

/// <summary>
/// Base of data objects found again by guid (achievements, products, profiles). The guid is
/// stored with the object, so a new one is made only when none is set yet.
/// </summary>
[System.Serializable]
public class UniqueObject
{
	public string guid;

	public UniqueObject()
	{
		if (string.IsNullOrEmpty(guid))
		{
			guid = System.Guid.NewGuid().ToString();
		}
	}
}
