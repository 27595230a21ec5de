/*
 * Pushes the rigidbody down by gravity every physics step, and removes this component as soon as
 * it is disabled.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class TemporaryRigidbodyGravity : MonoBehaviour 
{
	public float gravity = 0.0f;
	
	private void FixedUpdate()
	{
		rigidbody.AddForce(Vector3.down * gravity);
	}
	
	private void OnDisable()
	{
		Destroy(this);
	}
}
