/*
 * Freezes a rigidbody on pause by saving and zeroing its velocities and pinning its position and
 * rotation every Update; resuming restores the saved velocities.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class RigidbodyPauser : Pauseable {
    private Vector3 _velocity;
    private Vector3 _angularVelocity;

    private Vector3 position;
    private Quaternion rotation;

    public override void OnPause() {
        if (_isPaused)
            return;

        _isPaused = true;
        _velocity = rigidbody.velocity;
        _angularVelocity = rigidbody.angularVelocity;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;

        position = transform.position;
        rotation = transform.rotation;
    }

    /// <summary>
    /// Rewriting the transform every frame holds the body in place while paused, even where gravity
    /// or collisions would move it.
    /// </summary>
    private void Update() {
        if (!_isPaused)
            return;

        transform.position = position;
        transform.rotation = rotation;
    }

    public override void OnResume() {
        if (!_isPaused)
            return;

        _isPaused = false;
        rigidbody.velocity = _velocity;
        rigidbody.angularVelocity = _angularVelocity;

    }
}
