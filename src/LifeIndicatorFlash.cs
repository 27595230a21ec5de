/*
 * As soon as it starts, fades two quads toward white, then toward clear, and then destroys its own
 * game object.
 */
using UnityEngine;
using System.Collections;

public class LifeIndicatorFlash : MonoBehaviour
{
	public Quad additive;
	public Quad lightQuad;
	
	public float lerpInSpeed = 0.33f;
	public float lerpOutSpeed = 0.15f;
	
	void Start()
	{
		StartCoroutine(FadeThenDestroy());
	}
	
	// lerp'n'fade
	IEnumerator FadeTo(Color colorTarget, float speed)
	{
		// Only the additive quad's colour is checked to end the loop, and lightQuad is eased
		// alongside it.
		while (additive.color != colorTarget)
		{
			additive.color = Color.Lerp(additive.color, colorTarget, speed);
			lightQuad.color = Color.Lerp(lightQuad.color, colorTarget, speed);
			yield return 0;
		}
	}
	
	// fade in and out then destroy
	IEnumerator FadeThenDestroy()
	{
		// Yielding the started coroutine waits for it to finish, so the fade-out begins only after
		// the fade-in.
		yield return StartCoroutine(FadeTo(Color.white, lerpInSpeed));
		
		yield return StartCoroutine(FadeTo(Color.clear, lerpOutSpeed));
		
		Destroy(gameObject);
	}
}
