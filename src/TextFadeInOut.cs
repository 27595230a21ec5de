/*
 * Pulses a TextMesh between transparent white and opaque white without end. Start begins a
 * fade-in. Update advances a timer and lerps the colour, and once the timer reaches fadeTime it
 * starts the opposite fade.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class TextFadeInOut : MonoBehaviour 
{	
	public float fadeTime;	
	
	TextMesh _text;

	Color whiteClear = new Color(1, 1, 1, 0);
	
	float _timeFading = 0;
	Color _srcColor;
	Color _targetColor;
	
	void Start() 
	{				
		_text = GetComponent<TextMesh>();		
		FadeIn();
	}
	
	void Update()
	{		
		if(_timeFading < fadeTime)
		{			
			// Dividing by timeScale counts unscaled time. Example: timeScale 0.5 and deltaTime
			// 0.01 add 0.02, so the fade keeps its real-time pace.
			_timeFading += Time.deltaTime / Time.timeScale;			
			_text.color = Color.Lerp(_srcColor, _targetColor, _timeFading / fadeTime);
		}
		else
		{
			if(_targetColor == Color.white)
				FadeOut();
			else
				FadeIn();
		}
	}
	
	public void FadeIn()
	{
		_text.color = whiteClear;
		_srcColor = whiteClear;
		_targetColor = Color.white;
		_timeFading = 0;
	}
	
	public void FadeOut()
	{
		_text.color = Color.white;
		_srcColor = Color.white;
		_targetColor = whiteClear;
		_timeFading = 0;		
	}

}
