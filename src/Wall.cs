/*
 * Bounces colliding Enemy-tagged objects away with an impulse opposite the first contact normal.
 */
using UnityEngine;

public class Wall : MonoBehaviour 
{
	public void OnCollisionEnter(Collision col)
	{
		if(col.gameObject.tag == "Enemy")
		{
			col.rigidbody.AddForce(GameSettings.getSettings().wallBounceForce * -col.contacts[0].normal, ForceMode.Impulse);
		}
	}
}
