using UnityEngine;
using System.Collections;

/// <summary>
/// Main comopnent for the Transition Camera. Detects when user input occurs
/// and it also stops the Transition Camera if not needed.
/// </summary>
public class TransitionManager : MonoBehaviour
{
    #region Members
    public Camera transitionCamera;
	public ScreenStripeTransition stripes;

    private bool _isTransitioning = false;
    #endregion

    #region Methods
    public void Start()
    {
		transitionCamera.enabled = false;
    }
	public IEnumerator PlayTransitionSequence(Transition.tDelegate callback = null)
	{
        // Turn on the transition camera.        
        _isTransitioning = true;
        // The camera stays on from the wipe until the open animation ends, and isTransitioning is
        // true for the same span.
        transitionCamera.enabled = true;
        stripes.PlayWipe();
        // SFX
        Settings<SfxSettings>.Instance.PlaySound("LevelUpZipUp");

        // Wait a frame at a time so the callback runs only once the wipe fully covers the screen.
        while(stripes.animation.isPlaying)
        {
            yield return null;
        }

        // Call our callback - for Swapping backgrounds while transition
        // is black.
        if (callback != null)
        {
            callback.Invoke();
        }

        stripes.PlayOpen();
        // SFX
        Settings<SfxSettings>.Instance.PlaySound("LevelUpOpen");

        while (stripes.animation.isPlaying)
        {
            yield return null;
        }

        transitionCamera.enabled = false;
        _isTransitioning = false;
    }
    public void ShakeCamera()
    {
        // Does nothing when no object named Game exists; receivers without ShakeCamera are
        // ignored.
        if (GameObject.Find("Game") == null)
        {
            return;
        }
        // Shake camera
        GameObject.Find("Game").BroadcastMessage("ShakeCamera",
                                        SendMessageOptions.DontRequireReceiver);
    }

    #endregion

    #region Accessors
    public bool isTransitioning
    {
        get
        {
            return _isTransitioning;
        }
    }
    #endregion
}
