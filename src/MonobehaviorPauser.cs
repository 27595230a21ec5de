/*
 * Pauses a chosen component by disabling it and remembers its previous enabled state, so resuming
 * restores that state instead of forcing it on.
 */
using UnityEngine;

public class MonobehaviorPauser : Pauseable {
    public MonoBehaviour toPause;

    private bool _wasEnabled = true;

    public override void OnPause() {
        if (_isPaused)
            return;

        _isPaused = true;
        _wasEnabled = toPause.enabled;
        toPause.enabled = false;
    }

    public override void OnResume() {
        _isPaused = false;
        toPause.enabled = _wasEnabled;
    }
}
