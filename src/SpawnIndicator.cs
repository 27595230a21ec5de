/*
 * A ring that shrinks toward zero once for each radius in radii and then destroys itself.
 * SetParams colours it, places it and starts Play.
 */
using UnityEngine;
using System.Collections;

public class SpawnIndicator : MonoBehaviour
{
	public Ring ring;
	public float lerpSpeed = 0.3f;
	public float[] radii;
	public QuadColorChanger quadColorChanger;

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}

	public IEnumerator Play()
	{
		for(int i = 0; i < radii.Length; i++)
		{
			ring.radius = radii[i];
	
			// At lerpSpeed 0.3, radius 1 goes 0.7, 0.49 and so on, one step per frame. The next
			// radius starts once it drops to 0.12 or less.
			while (ring.radius > 0.12f)
			{
				ring.radius = Mathf.Lerp(ring.radius, 0, lerpSpeed);
				yield return 0;
			}
		}

	
		Destroy(gameObject);
	}
	
	
	public void SetParams( GameManager gameManager, int colorID, Vector3 spawnPos)
	{
		quadColorChanger.SetColor(colorID);
				
		transform.localPosition = spawnPos;
		
		StartCoroutine(Play());
	}
}
