/*
 * Shows a two-digit level number pinned to the shield's Holder child.
 */
using UnityEngine;

public class LevelIndicator : MonoBehaviour {

	public TextMesh text;
	public GameObject defaultShield;
	
	private bool _attractMode = false;
	private GameMode _mode = GameMode.COLLEGE;
	
	void Start() {
		SetGameMode(_mode);
	}
	
	public void SetNumber(int number) {
		// Pads to two digits: 7 shows 07, while 123 shows 123.
		text.text = string.Format("{0:00}", number);
	}
	
	public void SetGameMode(GameMode mode) {
		_mode = mode;
		// The mode is stored, but the default shield is used for every mode.
		GameObject shield = defaultShield;
		shield.SetActive(true);
		
		Vector3 holderPos = shield.transform.Find("Holder").position;
		text.transform.position = holderPos;
	}
	
	public void SetAttractMode(bool attractMode) {
		_attractMode = attractMode;
	}
}
