/*
 * Finds the inner edges of the two letterbox bars and, after a delay, fades a main overlay toward
 * a given colour.
 */
using UnityEngine;
using System.Collections;

public class LetterboxController : MonoBehaviour {
	public GameObject leftLetterbox;
	public GameObject rightLetterbox;
	public Quad mainOverlay;
	public float waitToFadeTime;
	public float fadeAccel;

	/// <summary>
	/// Takes the right bar's minimum corner, which is its inner edge facing the screen centre, and
	/// flattens it to z = 0.
	/// </summary>
	public Vector3 GetRightEdge()
	{
		Bounds bounds = rightLetterbox.renderer.bounds;
		Vector3 exactEdge = bounds.center - (bounds.size / 2);
		return new Vector3( exactEdge.x, exactEdge.y, 0 );
	}

	public Vector3 GetLeftEdge()
	{
		Bounds bounds = leftLetterbox.renderer.bounds;
		Vector3 exactEdge = bounds.center + (bounds.size / 2);
		return new Vector3( exactEdge.x, exactEdge.y, 0 );
	}

	/// <summary>
	/// Gives the width of the open gap between the two bars, in world units.
	/// </summary>
	public float GetDistanceBetweenEdges()
	{
		return GetRightEdge().x - GetLeftEdge().x;
	}

	public void FadeTo(Color color)
	{
		// Cancels any running fade, so two fades never write the overlay colour at once.
		StopAllCoroutines();
		StartCoroutine( MainFade( color ) );
	}

	/// <summary>
	/// Each frame closes the fraction fadeAccel of the remaining gap. With 0.1 toward clear, alpha
	/// goes 1, 0.9, 0.81. The overlay renderer is switched off once alpha reaches 0.
	/// </summary>
	private IEnumerator MainFade(Color color)
	{
		yield return new WaitForSeconds(waitToFadeTime);
		
		while(mainOverlay.color.a > 0)
		{
			mainOverlay.color = Color.Lerp( mainOverlay.color, color, fadeAccel );
			yield return true;
		}

		mainOverlay.renderer.enabled = false;
	}
}
