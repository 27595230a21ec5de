/*
 * On a cursor press, sends OnButtonPressed with itself to the receiver. A receiver without that
 * method is skipped without error.
 */
using UnityEngine;

public class ProgressStatButton : SimpleButton
{
	void OnCursorDown()
	{
		receiver.SendMessage("OnButtonPressed", this, SendMessageOptions.DontRequireReceiver);
	}
}
