using UnityEngine;

/// <summary>
/// Delegate types for callbacks handed to coroutines and displays.
/// </summary>
public class Callback
{
	public delegate void voidDelegate();
	public delegate void intDelegate(int value);
}
