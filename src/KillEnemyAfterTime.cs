using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Enemy))]
public class KillEnemyAfterTime : MonoBehaviour
{
    private float _sizeTimer = 0;
    private float _swapTimer = 0;

    /// <summary>
    /// Flashes the renderer for about time unscaled seconds, then kills the enemy.
    /// </summary>
    public void KillInABit(float time)
    {
        // A second call restarts the flash instead of running beside the first.
        StopAllCoroutines();
        Reset();
        StartCoroutine(ShrinknKill(time));
    }

    private IEnumerator ShrinknKill(float time)
    {
        renderer.enabled = true;
        // timer swap
        _swapTimer = time/GameSettings.getSettings().tabletFlashPercentage;
        while (_sizeTimer <= time)
        {
            // Dividing by timeScale cancels out slow motion; at a timeScale of 0 (paused) the timers hold.
            float step = Time.timeScale > 0f ? Time.deltaTime/Time.timeScale : 0f;
            _sizeTimer += step;
            _swapTimer -= step;
            if (_swapTimer <= 0)
            {
                _swapTimer = (time - _sizeTimer)/GameSettings.getSettings().tabletFlashPercentage;
                renderer.enabled = !renderer.enabled;
            }

            yield return 0;
        }
        GetComponent<Enemy>().Kill();
        Reset();
    }

    private void OnEnable()
    {
        Reset();
    }

    private void OnDisable()
    {
        Reset();
    }

    private void Reset()
    {
        _sizeTimer = 0;
        _swapTimer = 0;
        // Stopping by name has no effect on a coroutine started with an IEnumerator.
        StopCoroutine("ShrinknKill");
        renderer.enabled = true;
    }
}
