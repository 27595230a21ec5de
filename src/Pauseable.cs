/*
 * Base for pause handlers; enabling or disabling the component clears the paused flag so OnPause
 * works again.
 */
using UnityEngine;

public abstract class Pauseable : MonoBehaviour {
    protected bool _isPaused = false;

    public abstract void OnPause();

    public abstract void OnResume();


    public void OnDisable() {
        _isPaused = false;
    }

    public void OnEnable() {
        _isPaused = false;
    }
}
