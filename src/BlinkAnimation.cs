/*
 * Blinks this object's renderer together with the glow renderer, alternating on and off phases
 * timed by blinkOnTime and blinkOffTime, while cursor hover holds both lit.
 */
using UnityEngine;

public class BlinkAnimation : MonoBehaviour {
	public float blinkOnTime;
	public float blinkOffTime;
	public Renderer glow;

	float _blinkOnTimer;
	float _blinkOffTimer;
	Renderer _renderer;
	bool _blinkOn;
	bool _blink;
	
	void Start () {
		_renderer = renderer;
		_blinkOn = true;
		_blink = true;
	}
	
	void Update () {
		if(!_blink) return;

		// A phase ends on the first frame its timer already exceeds the limit, and switching
		// zeroes only the timer of the phase being entered.
		if(_blinkOn) {
			if(_blinkOnTimer > blinkOnTime) {
				TurnOff();
			}
			_blinkOnTimer += Time.deltaTime;
		} else {
			if(_blinkOffTimer > blinkOffTime) {
				TurnOn();
			}
			_blinkOffTimer += Time.deltaTime;
		}
	}

	void TurnOff() {
		_blinkOnTimer = 0f;
		_blinkOn = false;
		_renderer.enabled = glow.enabled = false;
	}

	void TurnOn() {
		_blinkOffTimer = 0f;
		_blinkOn = true;
		_renderer.enabled = glow.enabled = true;
	}

	public void OnCursorEnter() {
		_blink = false;
		TurnOn();
	}

	public void OnCursorExit() {
		_blink = true;
	}
}
