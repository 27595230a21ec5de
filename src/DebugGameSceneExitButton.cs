/*
 * A debug button that starts a normal game when clicked. It removes itself when an
 * IntakeMenuController exists.
 */
using UnityEngine;

public class DebugGameSceneExitButton : MonoBehaviour
{
	void Start ()
	{
		if (FindObjectOfType(typeof(IntakeMenuController)) != null)
		{
			// Removes only this component; the GameObject stays.
			Destroy (this);
		}
	}

	void OnCursorDown()
	{
		Debug.Log("CursorDown");
		
		var gm = (GameManager) FindObjectOfType(typeof(GameManager));
		gm.StartGameNormally();
	}
}
