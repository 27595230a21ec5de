/*
 * Slows game time to the HUD's level-up slowdown, then tweens Time.timeScale back to 1 with
 * iTween.ValueTo. ValueTo calls UpdateTimeVal with each tweened value.
 */
using UnityEngine;

public class TimeSettings : Settings<TimeSettings> 
{
	private float _levelUpSlowdown
	{
		get { return Settings<GlobalHudSettings>.Instance.levelUpSlowdown; }
	}

	private void UpdateTimeVal(float newTime)
	{
		Time.timeScale = newTime;
	}

	public void SlowDown()
	{
		Time.timeScale = _levelUpSlowdown;

		// Without ignoretimescale, the delay and the ramp run on the slowed clock. A 2 s
		// levelUpTweenDuration gives a 1 s delay and a 0.5 s ramp, both stretched in real time by
		// the slowdown.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", _levelUpSlowdown, 
			"to",1f , 
			"time", GameSettings.getSettings().levelUpTweenDuration / 4f , 
			"delay", GameSettings.getSettings().levelUpTweenDuration / 2f , 
			"onupdate", "UpdateTimeVal"));
	}

	public void ImmediateSlowAndSpeedUp()
	{
		Time.timeScale = _levelUpSlowdown;
		
		// ignoretimescale makes the ramp last reprieveDuration in real seconds, whatever the
		// slowed clock is doing.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", _levelUpSlowdown, 
			"to",1f , 
			"time", GameSettings.getSettings().reprieveDuration,
			"ignoretimescale", true,
			"onupdate", "UpdateTimeVal"));
	}

	public void ImmediateSlowAndGradualSpeedUp(float duration)
	{
		Time.timeScale = _levelUpSlowdown;
		
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", _levelUpSlowdown, 
			"to",1f , 
			"time", duration,
			"ignoretimescale", true,
			"onupdate", "UpdateTimeVal"));
	}

	public void ImmediateStopAndSpeedUp()
	{
		// The scale starts near zero, but the tween begins from _levelUpSlowdown, so the first
		// update jumps to that value. easeInQuart keeps the climb toward 1 slow early in its 5
		// real seconds.
		Time.timeScale = 0.0001f;

		iTween.ValueTo(gameObject, iTween.Hash(
			"from", _levelUpSlowdown, 
			"to",1f , 
			"time", 5f,
			"ignoretimescale", true,
			"onupdate", "UpdateTimeVal",
			"easeType", iTween.EaseType.easeInQuart));
	}
}
