/*
 * Makes a faint flare quad pulse in size and lets a visualizer drive its property modifiers.
 */
using System;
using UnityEngine;

public class FlareEffect : MonoBehaviour
{
	private Quad _quad;
	private float _seed;
	public VisBasePropertyModifier[] modifiers;
	
	private void Start()
	{
		_quad = GetComponent<Quad>();
		var color = _quad.color;
		color.a = 0.06f;
		_quad.color = color;
		_seed = UnityEngine.Random.value*1000;
	}
	
	private void Update()
	{
		// Sets a fixed rotation of 1 degree about z every frame; it does not accumulate.
		transform.rotation = Quaternion.Euler(Vector3.forward);
		// Size ping-pongs between 50x1.5 and 60x4 once a second, and the random seed offsets each
		// flare's phase.
		_quad.size = Vector2.Lerp(new Vector2(50, 1.5f), new Vector2(60, 4), Mathf.PingPong(Time.time + _seed, 1f));
	}
	
	public void AttachVisualizer(VisManager manager)
	{
		foreach (var mod in modifiers)
		{
			mod.Manager = manager;
			if (manager == null)
			{
				mod.Controller = null;
				continue;
			}
			
			mod.Controller = manager.GetComponent<VisFrequencyController>();
		}
	}
}
