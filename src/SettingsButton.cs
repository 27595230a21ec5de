/*
 * Base for settings buttons. A cursor-down message calls Activate, which subclasses override and
 * which does nothing here.
 */
using UnityEngine;

public class SettingsButton : MonoBehaviour
{
	public virtual void Activate()
	{

	}

	private void OnCursorDown()
	{
		Activate();
	}
}
