/*
 * Each cursor press switches the scoreboard modal, then shows the next board's name on the button
 * and the current board's name below it.
 */
using UnityEngine;

public class SwitchButton : MonoBehaviour 
{
	public TextMesh switchTo;
	public TextMesh subheader;

	public ScoreboardModalContent scoreModal;

	void OnEnable ()
	{
		UpdateText();
	}

	public void OnCursorDown (Vector3 pos)
	{
		scoreModal.Switch();
		UpdateText();
	}

	public void UpdateText ()
	{
		switchTo.text = scoreModal.NextScoreboardName();
		subheader.text = scoreModal.CurrentScoreboardName();
	}	
}
