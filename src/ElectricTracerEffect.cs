/*
 * Each frame the tracer orbits its parent by 12 degrees, jitters, snaps to a random distance from
 * it and gets a random tint on its shared material.
 */
using UnityEngine;

public class ElectricTracerEffect : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{

		transform.RotateAround(
			transform.parent.position,
			Vector3.left,
			12);

		transform.position += Random.onUnitSphere*.5f;

		float r = Random.Range(.01f, 2f);

		// About one frame in ten the radius jumps to 4–8 instead of 0.01–2, giving an occasional
		// long spark.
		if (Random.value > .9f)
		{
			r = Random.Range(4f, 8f);
		}

		transform.position = (transform.position - transform.parent.position).normalized * r +
		                     transform.parent.position;



		renderer.sharedMaterial.SetColor("_TintColor",
			new Color(Random.value,
				Random.value,
				Random.value,
				1));

	}
}
