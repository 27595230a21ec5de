using UnityEngine;

/// <summary>
/// Instantiates a prefab under a parent with a given name.
/// </summary>
public static class Parenter
{
	public static T InstantiateAndParent<T>(T prefab, Vector3 position, Quaternion rotation, Transform parent, string name) where T : Component
	{
		T instance = (T)Object.Instantiate(prefab, position, rotation);
		instance.transform.parent = parent;
		instance.name = name;
		return instance;
	}
}
