/*
 * Fires logo sparks at random intervals, playing the first idle one and reshuffling the list so
 * the sparks come in varied order.
 */
using UnityEngine;
using System.Collections.Generic;

public class LogoSparkController : MonoBehaviour {

	public List<LogoSparkEffect> sparks;
	public float fireFrequency;

	private float fireCountdown;
	
	void Start () {
		fireCountdown = fireFrequency;
	}

	void Update () {
		if(!this.enabled)
			return;
		fireCountdown -= Time.deltaTime;
		
		if(fireCountdown <= 0)
		{
			foreach(LogoSparkEffect spark in sparks)
			{
				if(!spark.animation.isPlaying)
				{
					spark.Play();
					sparks.Remove(spark);
					sparks.Insert((int)(sparks.Count * Random.value), spark);
					// The break is required, since changing the list inside foreach would throw.
					break;
				}
			}
			
			if(Random.value < 0.5f)
			{
				LogoSparkEffect effect = sparks[sparks.Count-1];
				sparks.RemoveAt(sparks.Count-1);
				sparks.Insert((int)(sparks.Count * Random.value), effect);
			}
			
			// The next wait falls between 0.5 and 1.5 times fireFrequency.
			fireCountdown = 0.5f * fireFrequency + Random.value * fireFrequency;
		}
	}
}
