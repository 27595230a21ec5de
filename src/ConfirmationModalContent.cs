/*
 * Confirm swaps the message to a cleared notice and hides the sub-message and button; closing
 * waits one frame, then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class ConfirmationModalContent : ModalContent 
{
	public TextMesh message;
	public GameObject subMessage;
	public GameObject confirmButton;

	public void Confirm ()
	{
		message.text = "Progress cleared.";
		subMessage.SetActive(false);
		confirmButton.SetActive(false);
	}

	public override IEnumerator Construct ()
	{		
		yield break;
	}

	public override IEnumerator Deconstruct ()
	{
		yield return false;
		Destroy(this.gameObject);
	}		
}
