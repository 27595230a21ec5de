/*
 * Turns raw keyboard input into a short text field shown on displayText with a blinking cursor.
 * Each Update appends typed characters and handles backspace. It then drops everything but
 * letters, digits and @, caps the length at maxChars, and plays a sound for deletes and for
 * growth. The ShowCursor coroutine flips cursor visibility every cursorBlinkSpeed seconds while
 * enabled; it is started and stopped by name so OnDisable can stop it. Any key press or a
 * SetFieldText call hides the prepopulated hint text.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class KeyboardListener : MonoBehaviour 
{
	public TextMesh displayText;
	public TextMesh prepopulatedText;
	public int maxChars;
	public float cursorBlinkSpeed;
	
	private string _currentText = string.Empty;
	private bool _showCursor;
	private bool _showPrepopulatedText;
	
	// Use this for initialization
	void Start () 
	{
		_showCursor = true;
	}
	
	void OnEnable()
	{
		StartCoroutine("ShowCursor");
	}
	
	void OnDisable()
	{
		StopCoroutine("ShowCursor");
	}
	
	IEnumerator ShowCursor()
	{
		while(true)
		{
			yield return new WaitForSeconds(cursorBlinkSpeed);
			_showCursor = !_showCursor;
		}
	}
	
	public void SetFieldText(string newText)
	{
		_currentText = newText;
		HidePrepopulatedText();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (displayText == null)
			return;
		
		int prevCount = _currentText.Length;
		
		foreach (char c in Input.inputString)
        {
            if (c == "\b"[0])
			{
				//play delete sound
				Settings<SfxSettings>.Instance.PlaySoundLimited("ModalDeleteCharacter", Vector3.zero, true);
				
                if (_currentText.Length != 0)
				{
                    // Backspace on an empty field still plays the delete sound but removes
                    // nothing.
                    _currentText = _currentText.Substring(0, _currentText.Length - 1);
				}
            }
			else if (c == "\n"[0] || c == "\r"[0])
			{
				/* Do nothing with the damn enter key */
			}
			else
			{
                _currentText += c;
			}
		}
		
		//if we hit a key, get rid of the prepopulated text
		if (Input.anyKeyDown)
		{
			HidePrepopulatedText();
		}
		
		_currentText = Regex.Replace(_currentText, "[^A-Za-z0-9@]+", string.Empty);
		
		if (_currentText.Replace("|", string.Empty).Length > maxChars)
		{
			// Example: with maxChars 8, a 10-character text keeps its first 8 characters.
			_currentText = _currentText.Replace("|", string.Empty).Substring(0, maxChars);
		}
		
		//play the sweet key sound!
		if (_currentText.Length > prevCount)
		{
			Settings<SfxSettings>.Instance.PlaySoundLimited("ModalEnterCharacter", Vector3.zero, true);
		}
		
		// The cursor mark shows only while there is room for more characters, so a full field
		// shows none.
		displayText.text = _currentText + (_showCursor && _currentText.Length < maxChars ? "|" : string.Empty);
	}

	private void HidePrepopulatedText()
	{
		prepopulatedText.gameObject.SetActive(false);
	}
}
