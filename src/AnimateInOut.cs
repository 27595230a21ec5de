using UnityEngine;
using System.Collections;

public class AnimateInOut : MonoBehaviour {
	public AnimationClip inAnimation;

	public AnimationClip outAnimation;

    public bool useReverseIn;

	public float waitTime;

	public bool loop;

    /// <summary>
    /// If false, this object will not be destroyed after an animation finishes. 
    /// Set to false if you want to polish an item by piecing together animations.
    /// </summary>
    public bool autoDestroy = true;


	/// <summary>
	/// SetupAnimations runs again inside PlayAnimations, so clips are re-added under the same
	/// names.
	/// </summary>
	private void Start() {
        SetupAnimations();
		PlayAnimations();
	}

	public void PlayAnimations() {
        SetupAnimations();
        StopAllCoroutines();
        StartCoroutine(Play());
	}

	/// <summary>
	/// Runs In, then waits waitTime, then runs Out. When looping, it restarts as a new coroutine.
	/// Otherwise it destroys the object unless autoDestroy is off.
	/// </summary>
	private IEnumerator Play() {
        yield return StartCoroutine(PlayAnimation("In"));
        yield return new WaitForSeconds(waitTime);
        yield return StartCoroutine(PlayAnimation("Out"));

        if (loop) {
            StartCoroutine(Play());
        } else if (autoDestroy) {
            Destroy(gameObject);
        }
	}

	void SetupAnimations() {
        // if we dont have an animation on this, add one
        if (animation == null) {
            gameObject.AddComponent<Animation>();
        }
        
        // if there is an animation set up for in, add it as in to the animation
		if(inAnimation != null) {
            animation.AddClip(inAnimation, "In");
            animation["In"].speed = 1f;
		}
        
        
        // if there is an animation set up for out, add it as out to the animation
        if(outAnimation)
		{
            animation.AddClip(outAnimation, "Out");
            animation["Out"].speed = 1f;
		}
        // if there is no out animation supplied, play timereverse the inAnimation as out
        else if (inAnimation != null && useReverseIn) {
            animation.AddClip(inAnimation, "Out");
            animation["Out"].speed = -1f;
            animation["Out"].time = animation["Out"].length;
        }
	}

	void OnDisable() {
		StopAllCoroutines();
	}

	/// <summary>
	/// When no clip exists under clipName, isPlaying comes back false and the wait ends at once.
	/// </summary>
	private IEnumerator PlayAnimation(string clipName) {
        // play named animation clip and wait until it is done playing
        animation.Play(clipName);
        while (animation.isPlaying) yield return true;
        yield return false;
	}
}
