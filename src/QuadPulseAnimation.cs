/*
 * Pulses a Quad's size while shouldSelfAnimate is set. Each frame the width bounces between the
 * starting width and that width times (1 + sizeModifier), so a start of 2 with modifier 0.5 ranges
 * over 2–3.
 */
using UnityEngine;

public class QuadPulseAnimation : MonoBehaviour
{
    public float sizeModifier;
    public float speed;
    public bool shouldSelfAnimate;

    Vector2 _startSize;
    Quad __quad;

    void Update()
    {
        if (shouldSelfAnimate)
        {
            Animate();
        }
    }

    void Animate()
    {
        var newSize = _startSize.x + Mathf.PingPong((Time.time * speed), _startSize.x * sizeModifier);
        _quad.size = new Vector2(newSize, newSize);
    }

    /// <summary>
    /// The Quad is looked up on first use, and its size at that moment becomes the base for the
    /// pulse.
    /// </summary>
    Quad _quad {
        get
        {
            if (__quad == null)
            {
                __quad = GetComponent<Quad>();
                _startSize = __quad.size;
            }
            return __quad;
        }
    }
}
