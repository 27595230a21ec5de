/*
 * Fades a quad's alpha as it moves vertically between two limit transforms: full color between
 * them, clear beyond them, and blended within fadeDistance of either limit. Start and LateUpdate
 * take the base color from a QuadColorChanger when one is attached, otherwise from the quad
 * itself, so the fade follows that component's color changes.
 */
using UnityEngine;

public class Fadeout : MonoBehaviour {
    public Transform topLimit;
    public Transform botLimit;
    public float fadeDistance;

    private GeometricPrimitive _myQuad;
    private QuadColorChanger _myColorChanger;
    private Color _fullColor;
    private Color _clearColor;

    void Start() {
        _myQuad = GetComponent<GeometricPrimitive>();
        _myColorChanger = GetComponent<QuadColorChanger>();

        if(_myColorChanger != null) {
            _fullColor      = new Color(_myColorChanger.ColorToUse().r, _myColorChanger.ColorToUse().g, _myColorChanger.ColorToUse().b, _myColorChanger.ColorToUse().a);
            _clearColor     = new Color(_myColorChanger.ColorToUse().r, _myColorChanger.ColorToUse().g, _myColorChanger.ColorToUse().b, 0);
        } else {
            _fullColor		= new Color(_myQuad.color.r, _myQuad.color.g, _myQuad.color.b, _myQuad.color.a);
            _clearColor		= new Color(_myQuad.color.r, _myQuad.color.g, _myQuad.color.b, 0);
        }
    }

    /// <summary>
    /// Runs after every Update, so the fade uses this frame's final position; nothing changes while
    /// either limit is unassigned.
    /// </summary>
    void LateUpdate() {
        if (topLimit == null || botLimit == null)
            return;

        if (_myColorChanger != null) {
            _fullColor = new Color(_myColorChanger.ColorToUse().r, _myColorChanger.ColorToUse().g, _myColorChanger.ColorToUse().b, _myColorChanger.ColorToUse().a);
            _clearColor = new Color(_myColorChanger.ColorToUse().r, _myColorChanger.ColorToUse().g, _myColorChanger.ColorToUse().b, 0);
        }
		
        // if we're near th top limit, fade at that boundary
        if (Mathf.Abs(transform.position.y - topLimit.position.y) <= fadeDistance) {
            // With fadeDistance 2, top at y 10 and object at 9: (10-9)/2 = 0.5 gives half alpha;
            // at or above the top the ratio clamps to 0, clear.
            _myQuad.color = Color.Lerp(_clearColor, _fullColor, Mathf.Clamp((topLimit.position.y - transform.position.y) / fadeDistance, 0, 1));
        }
        // if we're near the bottom limit, fade at that boundary
        else if (Mathf.Abs(transform.position.y - botLimit.position.y) <= fadeDistance) {
            // Checked only after the top test fails, so the top rule wins when both limits are in
            // range; below the bottom the ratio grows toward 1 (clear), above it clamps to 0
            // (full).
            _myQuad.color = Color.Lerp(_fullColor, _clearColor, Mathf.Clamp((botLimit.position.y - transform.position.y) / fadeDistance, 0, 1));
        }
        // if we're outside both boundaries, clear this
        else if (transform.position.y > topLimit.position.y || transform.position.y < botLimit.position.y) {
            _myQuad.color = _clearColor;
        }
        // otherwise show the full color between the limits
        else {
            _myQuad.color = _fullColor;
        }
    }
}
