/*
 * Fades the attached audio source to silence, then destroys the whole GameObject.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class FadeAudioAndDestroy : MonoBehaviour 
{
	public float fadeTime;
	
	private float _startVolume;
	private float _t;

	void Start () 
	{
		_startVolume = audio.volume;
	}
	
	public void Fade()
	{
		Fade(fadeTime);
	}
	
	/// <summary>
	/// Volume falls linearly from its current level; with a 2 s fade, at 0.5 s it is 75% of the
	/// start.
	/// </summary>
	public void Fade(float time)
	{
		_startVolume = audio.volume;
		fadeTime = time;
		_t = 0;
		StartCoroutine(DoFade());
	}
	
	IEnumerator DoFade()
	{
		while (_t < fadeTime)
		{
			audio.volume = Mathf.Lerp(_startVolume, 0, _t / fadeTime);
			_t += Time.deltaTime;
			
			yield return null;
		}
		
		Destroy(gameObject);
	}
}
