using UnityEngine;
using System.Collections;

/// <summary>
/// The pieces a credit pill bursts into: children with Rigidbodies that take the pill's material
/// and are pushed away from the centre.
/// </summary>
public class CreditFrag : MonoBehaviour
{
	public Material material;
	/// <summary>
	/// Impulse given to each piece.
	/// </summary>
	public float force = 5f;

	public void SetChildMaterials()
	{
		foreach (Transform child in transform)
		{
			child.renderer.material = material;
		}
	}

	public void Detonate(float delay)
	{
		StartCoroutine(DoDetonate(delay));
	}

	IEnumerator DoDetonate(float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}

		foreach (Transform child in transform)
		{
			// Pieces that sit on the centre go off in a random direction.
			Vector3 away = child.position - transform.position;
			if (away == Vector3.zero)
			{
				away = Random.onUnitSphere;
			}
			child.rigidbody.AddForce(away.normalized * force, ForceMode.Impulse);
		}
	}
}
