/*
 * Animated content shown inside a Modal. Initialize poses the construct clip at its first frame
 * and starts listening for Escape. Construct plays that clip. Deconstruct stops input, plays a
 * deconstruct clip if one is set up and destroys the object. If no deconstruct clip is given,
 * useReverseConstruct lets the construct clip play backwards instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ModalContent : MonoBehaviour {
    public MenuActionPair escapeAction;
    public AnimationClip constructAnimation;
    public AnimationClip deconstructAnimation;
    public bool useReverseConstruct;

    public virtual void Initialize() { 
        if(constructAnimation) {
            SetupAnimations();
            // Enabling the state and sampling applies its first frame right away, so the content
            // does not appear in its final pose before Construct runs.
            animation["Construct"].enabled = true;
            animation.Sample();
        }
        // Started by name so Deconstruct can stop it by the same name.
        StartCoroutine("PollInput");
    }

    public virtual IEnumerator Construct() {
        if(constructAnimation) {
            SetupAnimations();
            yield return StartCoroutine(PlayAnimation("Construct"));
        }
    }

    public virtual IEnumerator Deconstruct() {
        StopCoroutine("PollInput");
        if(deconstructAnimation || (constructAnimation != null && useReverseConstruct)) {
            SetupAnimations();
            yield return StartCoroutine(PlayAnimation("Deconstruct"));
        }
        else {
            // With no animation to play, waits one frame before destroying.
            yield return false;
        }

        Destroy(this.gameObject);
    }

    private void SetupAnimations() {
        // Adds an Animation component if none exists. Clips are added again on every call from
        // Initialize, Construct and Deconstruct.
        if(animation == null) {
            gameObject.AddComponent<Animation>();
        }

        if(constructAnimation != null) {
            animation.AddClip(constructAnimation, "Construct");
            animation["Construct"].speed = 1f;
        }

        if(deconstructAnimation) {
            animation.AddClip(deconstructAnimation, "Deconstruct");
            animation["Deconstruct"].speed = 1f;
        }
        else if (constructAnimation != null && useReverseConstruct) {
            animation.AddClip(constructAnimation, "Deconstruct");
            // Negative speed plays backwards from the end, 1.5 times as fast. For example, a 1
            // second clip reverses in about 0.67 seconds.
            animation["Deconstruct"].speed = -1.5f;
            animation["Deconstruct"].time = animation["Deconstruct"].length;
        }
    }

    private IEnumerator PollInput() {
        while(true) {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                // Checked every frame while the content is alive, so Escape fires escapeAction
                // through MenuSettings.
                Settings<MenuSettings>.Instance.Trigger(escapeAction);
            }
            yield return true;
        }
    }

    private void OnDisable() {
        // Stops polling and any running animation waits when the object is disabled.
        StopAllCoroutines();
    }

    private IEnumerator PlayAnimation(string clipName) {
        animation.Play(clipName);
        while(animation.isPlaying) {
            yield return true;
        }
        yield return false;
    }
}
