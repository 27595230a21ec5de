using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of every settings object: a single instance that lives in the scene (or is made from its prefab), reached
/// through Instance, with a list of components that the settings class messages by name.
/// </summary>
public abstract class Settings<T> : MonoBehaviour where T : Settings<T>
{
	static T _instance;
	static List<Component> subscribers = new List<Component>();

	/// <summary>
	/// The live instance, found in the loaded scenes on first use and kept until it is destroyed.
	/// </summary>
	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (T)Object.FindObjectOfType(typeof(T));
			}
			return _instance;
		}
	}

	/// <summary>
	/// Makes sure an instance exists, made from the prefab held in Resources under the class name.
	/// </summary>
	public static void LoadInstanceFromPrefab()
	{
		if (Instance != null)
		{
			return;
		}
		GameObject prefab = Resources.Load(typeof(T).Name) as GameObject;
		if (prefab != null)
		{
			GameObject go = (GameObject)Object.Instantiate(prefab);
			Object.DontDestroyOnLoad(go);
			_instance = go.GetComponent<T>();
		}
	}

	public static void Subscribe(Component c)
	{
		if (!subscribers.Contains(c))
		{
			subscribers.Add(c);
		}
	}

	public static void Unsubscribe(Component c)
	{
		subscribers.Remove(c);
	}

	/// <summary>
	/// Sends a message by name to every live subscriber.
	/// </summary>
	protected static void NotifySubscribers(string methodName, object value)
	{
		subscribers.RemoveAll(c => c == null);
		foreach (Component c in subscribers.ToArray())
		{
			if (c != null)
			{
				c.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
