/*
 * Pauses the required legacy ParticleEmitter by disabling it; resuming restores the enabled state
 * it had when it was paused.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleEmitter))]
public class ParticleEmitterPauser : Pauseable {
    private bool _wasEnabled = true;

    public override void OnPause() {
        if (_isPaused)
            return;

        _isPaused = true;
        _wasEnabled = particleEmitter.enabled;
        particleEmitter.enabled = false;
    }

    public override void OnResume() {
        _isPaused = false;
        particleEmitter.enabled = _wasEnabled;
    }
}
