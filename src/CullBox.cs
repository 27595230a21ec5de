/*
 * Deactivates the object of any collider that enters this trigger volume.
 */
using UnityEngine;

public class CullBox : MonoBehaviour
{
	void OnTriggerEnter(Collider col)
	{
		col.gameObject.SetActive(false);
	}
}
