/*
 * Fills a combo banner with a random phraseFile line and the combo count, and plays or rewinds its
 * animation.
 */
using UnityEngine;

public class ComboCallout : MonoBehaviour {
	public TextAsset phraseFile;
	
	public TextMesh title;
	public TextMesh subtitle;
	
	private string[] _phrases;
	
	void Start() {
		animation.Rewind();
		// Windows line endings are split before bare newlines, so no carriage returns remain;
		// empty lines, e.g. after a trailing newline, stay and can be chosen.
		_phrases = phraseFile.text.Split(new[] { "\r\n", "\n" }, System.StringSplitOptions.None);
	}
	
	public void SetCombo(int combo) {
		title.text = _phrases[Random.Range(0, _phrases.Length)];
		
		subtitle.text = combo.ToString() + " X COMBO";
	}
	
	public void SetComboText(string text) {
		title.text = text;
	}
	
	public void SetComboLoss(int combo) {
		title.text = "combo breaker";
		subtitle.text = combo.ToString() + " X COMBO";
	}
	
	public void Play() {
		animation.Play();
	}
	
	public void Reset() {
		animation.Rewind();
	}
}
