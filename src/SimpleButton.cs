using UnityEngine;

/**
 * Simplest script to enable local scripts (objects with collision and a renderer) to
 * act as generic button.  Their receiver can be set in the inspector.
 */
public class SimpleButton : MonoBehaviour {
    // The receiver that is called to inform him the button has been pressed (set in the editor);
    public GameObject receiver;
    /// <summary>
    /// Number passed along with the press, set in the inspector.
    /// </summary>
    public int value;
}
