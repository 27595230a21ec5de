using UnityEngine;

/// <summary>
/// Counts the beats of the background music at beatsPerMinute (real time) and sends each new count
/// to the subscribers as OnBeat(int beat).
/// </summary>
public class BgmSettings : Settings<BgmSettings>
{
	public float beatsPerMinute = 120f;

	private int _beat;
	private float _sinceBeat;
	private float _lastTime = -1f;

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		if (_lastTime >= 0f)
		{
			_sinceBeat += now - _lastTime;
		}
		_lastTime = now;

		float beatLength = 60f / beatsPerMinute;
		while (_sinceBeat >= beatLength)
		{
			_sinceBeat -= beatLength;
			_beat++;
			NotifySubscribers("OnBeat", _beat);
		}
	}
}
