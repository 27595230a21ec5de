/*
 * Forwards a cursor press to its RadioButtons group, passing itself so the group knows which
 * button was pressed.
 */
using UnityEngine;

public class RadioButtonDisplay : MonoBehaviour
{		
	public RadioButtons radioButtons;
	
	void OnCursorDown()
	{
		radioButtons.ReportButtonPressed(this);
	}
}
