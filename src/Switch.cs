/*
 * A two-state toggle whose foreground slides between on and off anchors. A cursor press flips the
 * state, the isActivated setter sets it, and both recompute the target. Update eases the
 * foreground a share of the remaining distance each frame, a third by default.
 */
using UnityEngine;

public class Switch : MonoBehaviour {
	
	public Quad foregroundQuad;
	public Transform foreground;
	public Transform onPosition;
	public Transform offPosition;
	
	public float lerpSpeed = 0.33f;
	
	private bool _isActivated;
	private Vector3 _foregroundTarget;

	// Use this for initialization
	void Start () {
		UpdateForegroundTarget();
		// Start snaps straight to the target so the switch doesn't slide from its scene position
		// on first show.
		foreground.position = _foregroundTarget;
	}
	
	// Update is called once per frame
	void Update () {
		foreground.position = Vector3.Lerp(foreground.position, _foregroundTarget, lerpSpeed);
	}
	
	void OnCursorDown() {
		_isActivated = !_isActivated;
		UpdateForegroundTarget();
	}
	
	void UpdateForegroundTarget() {
		_foregroundTarget = _isActivated ? onPosition.position : offPosition.position;
	}

	public bool isActivated {
		get { return _isActivated; }
		set { _isActivated = value; UpdateForegroundTarget(); }
	}
}
