/*
 * A falling, randomly spun credit pill. When told to detonate, it waits, then replaces itself with
 * a fragment prefab that takes its material, parent and pose, and detonates that at once.
 */
using UnityEngine;
using System.Collections;

public class CreditPill : MonoBehaviour
{
	public CreditFrag fragPrefab;
	
	private bool _detonated;
	
	void Awake ()
	{
		transform.rotation = Quaternion.Euler(Random.onUnitSphere * 360);
		_detonated = false;
	}
	
	void Update ()
	{
		// Moves down 0.02 units per frame, not per second.
		transform.position += new Vector3(0, -0.02f, 0);
	}
	
	public void Detonate(float time)
	{
		// Later calls are ignored, so only the first delay counts.
		if (_detonated == true)
			return;
		_detonated = true;
		
		StartCoroutine(DoDetonate(time));
	}
	
	IEnumerator DoDetonate(float t)
	{
		yield return new WaitForSeconds(t);
		
		var frag = Instantiate(fragPrefab, transform.position, transform.rotation) as CreditFrag;
		
		// Stops here if the clone is not a CreditFrag.
		if (frag == null) yield break;
		
		frag.material = renderer.sharedMaterial;
		frag.transform.parent = transform.parent;
		frag.SetChildMaterials();
		
		//move the new frag pieces into position, changing the rigidbody position and rotation, since they exist already.
		foreach (Transform child in frag.transform)
		{
			child.rigidbody.MovePosition(transform.position);
			child.rigidbody.MoveRotation(transform.rotation);
		}
		
		frag.Detonate(0);
		
		Destroy(gameObject);
	}
}
