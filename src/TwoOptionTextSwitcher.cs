/*
 * Swaps two text options by trading their positions and character sizes over swapTime seconds when
 * clicked. Index 0 starts active. When a swap ends, the active index flips and toNotify gets a
 * Swapped message that is true when option 1 is now active. The active option's color changer uses
 * a changing color and the other a static one.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BoxCollider))]
public class TwoOptionTextSwitcher : MonoBehaviour
{
	public TextMesh[] textMeshes;
	public Transform[] positions;
	public TextColorChanger[] colorChangers;
	public GameObject toNotify;
	
	public float activeSize;
	public float inactiveSize;	
	public float swapTime;
	public string selectSoundName = "ModalSelect";
	
	private bool _canSwap = false;
	private bool _isSwapping = false;
	private int _activeIndex;
	
	// Use this for initialization
	void Start ()
	{
		// The arrays need two entries each, indexed by option.
		int activeColorIndex = _activeIndex == 0 ? 0 : 1;
		int inactiveColorIndex = _activeIndex == 0 ? 1 : 0;
		colorChangers[activeColorIndex].useStaticColor = false;
		colorChangers[inactiveColorIndex].useStaticColor = true;
	}

	void OnCursorDown() {
		// Clicks are ignored until SetCanSwap(true), and while a swap is still running.
		if (_canSwap && !_isSwapping) {
			Settings<SfxSettings>.Instance.PlaySound(selectSoundName);
			StartCoroutine(SwitchOptions());
		}
	}

	void OnDisable() {
		// Disabling ends a running swap's coroutine, so clicks are taken again once enabled.
		_isSwapping = false;
	}

	public void SetCanSwap(bool can) {
		_canSwap = can;
	}
	
	private IEnumerator SwitchOptions() {
		int nowActive = _activeIndex == 0 ? 1 : 0;
		int notActive = _activeIndex == 0 ? 0 : 1;
		float timeInSwap = 0.0f;
		float perc = 0.0f;
		_isSwapping = true;
		
		colorChangers[nowActive].useStaticColor = false;
		colorChangers[notActive].useStaticColor = true;
		
		foreach(TextColorChanger c in colorChangers) {
			c.ColorChange(Settings<ColorSettings>.Instance.playerColorId);
			c.UpdateColor();
		}
		
		// The loop ends only when the position reaches slot 0. Vector3 equality allows a tiny
		// tolerance, and Lerp clamps perc above 1 to the end point, so the first frame after
		// swapTime lands on it.
		while(textMeshes[nowActive].transform.position != positions[0].position) {
			perc = timeInSwap / swapTime;
			// The option becoming active slides from slot 1 to slot 0 and grows, while the other
			// does the reverse. At perc 0.5 both sit halfway, at the average size.
			textMeshes[nowActive].transform.position = Vector3.Lerp(positions[1].position, positions[0].position, perc);
			textMeshes[notActive].transform.position = Vector3.Lerp(positions[0].position, positions[1].position, perc);
			
			textMeshes[nowActive].characterSize = Mathf.Lerp(inactiveSize, activeSize, perc);
			textMeshes[notActive].characterSize = Mathf.Lerp(activeSize, inactiveSize, perc);
			
			yield return false;
			// Time is added after the yield, so the first frame places both options at perc 0.
			timeInSwap += Time.deltaTime;
		}
		
		_activeIndex = nowActive;
		_isSwapping = false;
		toNotify.SendMessage("Swapped", _activeIndex == 1);
	}
}
