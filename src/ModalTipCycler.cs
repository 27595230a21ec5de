using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the tips of a text asset (one tip per line) on a TextMesh one after another, starting at a
/// random one and moving on every cycleTime seconds.
/// </summary>
public class ModalTipCycler : MonoBehaviour {
	public TextMesh body;
	public TextAsset tips;
	public float cycleTime = 5.0f;

	private string[] _tips;
	private int _currentTip;

	public void Initialize() {
		_tips = tips.text.Split(new[] { "\r\n", "\n" }, System.StringSplitOptions.None);
		_currentTip = Random.Range(0, _tips.Length);
		body.text = _tips[_currentTip];

		StopCoroutine("CycleTips");
		StartCoroutine("CycleTips");
	}

	private IEnumerator CycleTips() {
		while (true) {
			yield return new WaitForSeconds(cycleTime);
			_currentTip = (_currentTip + 1) % _tips.Length;
			body.text = _tips[_currentTip];
		}
	}
}
