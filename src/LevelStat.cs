/*
 * Shows one labeled number that can type in its label, count up, loop a tick sound while changing,
 * and play intro and outro clips. Each frame Update reads introAmount: below 1 it reveals that
 * share of the label and lerps the number from start to destination, and at 1 or above it shows
 * both in full. AddScore raises the destination in easing steps that Update then draws.
 */
using UnityEngine;
using System.Collections;

public class LevelStat : MonoBehaviour {

	public TextMesh label;
	public TextMesh number;
	public AnimationClip intro;
	public AnimationClip outro;
	[Range(0f, 2f)]
	public float introAmount;
	
	private string _label;
	private ulong _numberStart;
	private ulong _numberDestination = (ulong)(8e6);
	private Sfx _sfx;
	private bool _isAdding;

	// Use this for initialization
	void Start () {
		// Material copies give each instance its own material instead of sharing the prefab's.
		label.renderer.material = new Material(label.renderer.sharedMaterial);
		number.renderer.material = new Material(number.renderer.sharedMaterial);
		
		_sfx = Settings<SfxSettings>.Instance.CreateSound("LevelStat");
		_sfx.loop = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (this.label == null || this.number == null) {
			return;
		}
		float perc = 0f;
		if (introAmount < 1f) {
			perc = introAmount;
			if (!_sfx.audio.isPlaying) {
				_sfx.PlaySound();
			}
			// For example, introAmount 0.5 on a 10-character label shows its first 5 characters.
			label.text = _label.Substring(0, (int)(perc * _label.Length));
			number.text = string.Format("{0:n0}", Mathf.Lerp(_numberStart, _numberDestination, perc));
		} else {
			label.text = _label;
			// The sound is stopped here only when no ScoreAdder run is active, since that
			// coroutine stops the sound itself.
			if (_sfx.audio.isPlaying && !_isAdding) {
				_sfx.audio.Stop();
			}
			number.text = string.Format("{0:n0}", _numberDestination);
		}
	}
	
	public void SetData(string label, ulong number) {
		_label = label;
		_numberStart = 0;
		_numberDestination = number;
		introAmount = 1f;
	}
	
	public void AddScore(ulong score) {
		StartCoroutine(ScoreAdder(_numberDestination + score));
	}
	
	private IEnumerator ScoreAdder(ulong dest) {
		_isAdding = true;
		
		if (!_sfx.audio.isPlaying) {
			_sfx.PlaySound();
		}
		
		while(_numberDestination <= dest) {
			// Each step adds 30% of the remaining gap. Adding 1000 to 0 gives 300, then 510, then
			// 657.
			_numberDestination += (ulong)((dest - _numberDestination) * .3f);
			// The steps approach but never land, so within 5 of the target the loop stops and snaps.
			if ((dest - _numberDestination) < 5) {
				_sfx.audio.Stop();
				break;
			}
			yield return true;
		}
		
		_isAdding = false;
		_numberDestination = dest;
	}
	
	public void SetNewDestination(ulong number) {
		_numberStart = _numberDestination;
		_numberDestination = number;
	}
	
	public void Intro() {
		animation.clip = intro;
		animation.Play();
	}
	
	public void Outro() {
		animation.clip = outro;
		animation.Play();
	}

	void OnDestroy() {
		if (_sfx != null && _sfx.audio != null) {
			_sfx.audio.Stop();
		}

		Destroy(_sfx);
	}
}
