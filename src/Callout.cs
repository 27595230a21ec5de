/*
 * Shows a title, a subtitle and every GeometricPrimitive child while the object's default
 * animation plays; Play reveals them, and Reset or the end-of-animation handler hides them again.
 */
using UnityEngine;

public class Callout : MonoBehaviour {
	public TextMesh title;
	public TextMesh subtitle;
	
	private bool _playing = false;
	
	public void SetDisplay(string titleText, string subtitleText) {
		title.text = titleText;
		subtitle.text = subtitleText;
	}
	
	public void Play() {
		_playing = true;
		title.renderer.enabled = true;
		subtitle.renderer.enabled = true;
		GeometricPrimitive[] arrows = GetComponentsInChildren<GeometricPrimitive>();
		foreach (GeometricPrimitive arrow in arrows) {
			arrow.renderer.enabled = true;
		}
		animation.Play();
	}
	
	public void Reset() {
		_playing = false;
		animation.Stop();
		title.renderer.enabled = false;
		subtitle.renderer.enabled = false;
		GeometricPrimitive[] arrows = GetComponentsInChildren<GeometricPrimitive>();
		foreach (GeometricPrimitive arrow in arrows) {
			arrow.renderer.enabled = false;
		}
	}
	
	public bool IsPlaying() {
		return _playing;
	}
	
	/// <summary>
	/// Also notifies ancestors through SendMessageUpwards, which logs an error when none has a
	/// CalloutAnimationComplete method; unlike Reset it leaves _playing set, so IsPlaying stays
	/// true until Reset.
	/// </summary>
	void AnimationComplete() {
		animation.Stop();
		SendMessageUpwards("CalloutAnimationComplete");
		title.renderer.enabled = false;
		subtitle.renderer.enabled = false;
		GeometricPrimitive[] arrows = GetComponentsInChildren<GeometricPrimitive>();
		foreach (GeometricPrimitive arrow in arrows) {
			arrow.renderer.enabled = false;
		}
	}
}
