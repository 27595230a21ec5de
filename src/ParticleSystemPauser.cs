/*
 * Pauses the required ParticleSystem together with its children; resuming plays them again only if
 * they were playing when paused.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemPauser : Pauseable {
    private bool _wasPlaying;

    public override void OnPause() {
        if (_isPaused)
            return;

        _isPaused = true;
        _wasPlaying = particleSystem.isPlaying;
        particleSystem.Pause(true);
    }

    public override void OnResume() {
        _isPaused = false;
        if(_wasPlaying)
            particleSystem.Play(true);
    }
}
