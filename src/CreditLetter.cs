/*
 * Animates one credit letter, which jumps to a random offset and rotation and then eases
 * elastically into the slot given by SetTarget. On StopAnimating it stops easing, re-enables its
 * collider and is knocked away by random physics impulses. SetContent and SetTarget must run
 * before Animate, since the animation reads the stored target every frame.
 */
using UnityEngine;
using System.Collections;

public class CreditLetter : MonoBehaviour {
	public string content;
	public TextMesh textMesh;
	public RainbowFlasher flasher;
	public float minAnimationTime;
	public float maxAnimationTime;
	
	public float explosionForce = 10f;
	public float lerpSpeed = 0.25f;
	public float animationDelay = 0.3f;
	public float initialPosOffset = 5f;

	float _animationTime;
	Vector3 _targetPosition;
	Quaternion _targetRotation;
	float _timer;

	public void SetContent(string content) {
		this.content = content;
		textMesh.text = content;
	}

	/// <summary>
	/// The width comes from the rendered text bounds, so it reflects the text that SetContent has
	/// already placed in the TextMesh.
	/// </summary>
	public float GetCharWidth() {
		return textMesh.renderer.bounds.size.x;
	}

	public void SetTarget(Vector3 targetPos, float rotAmount) {
		_targetPosition = targetPos;
		
		// Rotate and save result quaternion as target rotation
		transform.Rotate(rotAmount * Vector3.forward);
		_targetRotation = transform.rotation;
	}

	public void Explode() {
		rigidbody.velocity = Vector3.zero;
		rigidbody.AddForce(Random.insideUnitSphere * explosionForce, ForceMode.Impulse);
		rigidbody.AddTorque(Random.insideUnitSphere * explosionForce, ForceMode.Impulse);
	}

	public void MakeColorful() {
		flasher.enabled = true;
		flasher.RandomizeSpeed();
		flasher.StartFlashing();
	}

	public IEnumerator Animate() {
		yield return new WaitForSeconds(animationDelay);
		StartCoroutine(DoAnimation());
	}

	IEnumerator DoAnimation() {

		_animationTime = Random.Range(minAnimationTime, maxAnimationTime);
		_timer = 0f;

		// Position letter with an offset
		transform.position = transform.position + (Random.insideUnitSphere * initialPosOffset);
		Vector3 origin = transform.position;

		// Randomize and save result quaternion as original rotation
		transform.eulerAngles = Random.insideUnitSphere * 360f;
		Quaternion originalRotation = transform.rotation;

		// The loop never exits by itself; StopAllCoroutines in StopAnimating is what halts it.
		while(true) {
			transform.position = Tweens.Vector3ElasticEaseOut(_timer, origin, _targetPosition, _animationTime);
			// The Lerp factor is tripled, so the letter reaches its target rotation a third of the
			// way through the animation, e.g. at 0.5 s of 1.5 s.
			transform.rotation = Quaternion.Lerp(originalRotation, _targetRotation, _timer / _animationTime * 3f);

			_timer += Time.deltaTime;
			yield return 0;
		}
	}

	void StopAnimating() {
		StopAllCoroutines();
		collider.enabled = true;
		Explode();                     
	}

	void OnDrawGizmos() {
		Gizmos.DrawWireCube(textMesh.renderer.bounds.center, textMesh.renderer.bounds.size);
	}
}
