using UnityEngine;

public class CursorHover : MonoBehaviour
{
	public string selectSoundName = "ModalSelect"; // default

	// set this to false for UI elements that should play a sound and
	// bounce on their own at a different time, like the play button, maybe
	public bool shouldPlayCursorDownSound = true;
	
    // bouncydirectionizer!!!
    public Vector3 bounceDirection = Vector3.one;

    public void OnCursorEnter()
    {
        // Shakes the scale by 0.2 along bounceDirection for 0.1 seconds.
        iTween.ShakeScale(gameObject, .2f * bounceDirection, .1f);
		Settings<SfxSettings>.Instance.PlaySound("ModalHover");
		
    }
	
	public void OnCursorDown()
	{
		if (!shouldPlayCursorDownSound)
			return;
		
		Settings<SfxSettings>.Instance.PlaySound(selectSoundName);
	}
}
