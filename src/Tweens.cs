using UnityEngine;

/// <summary>
/// Easing curves for positions moved by hand each frame.
/// </summary>
public static class Tweens
{
	/// <summary>
	/// Elastic ease out from `from` to `to` over `duration`: overshoots, swings and settles at
	/// `to`, and stays there once t reaches the duration.
	/// </summary>
	public static Vector3 Vector3ElasticEaseOut(float t, Vector3 from, Vector3 to, float duration)
	{
		if (t >= duration)
		{
			return to;
		}
		if (t <= 0f)
		{
			return from;
		}
		float period = duration * 0.3f;
		float amount = Mathf.Pow(2f, -10f * t / duration) * Mathf.Sin((t - period / 4f) * (2f * Mathf.PI) / period);
		return from + (to - from) * (amount + 1f);
	}
}
