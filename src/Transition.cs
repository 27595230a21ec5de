using UnityEngine;

/// <summary>
/// Delegate type called when a screen transition has covered the screen.
/// </summary>
public class Transition
{
	public delegate void tDelegate();
}
