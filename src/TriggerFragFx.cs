/*
 * Replaces a hit pill with pooled fragments from a ParticleSystemManager and blasts them apart.
 * Awake caches the Enemy's colorId. The manager comes from SetParticleManager or, on the first
 * hit, from the Enemy's manager. PillTouched takes a coloured fragment for colorised blasts and a
 * null fragment otherwise, moves it onto this object, and applies an impulse explosion to each
 * child rigidbody.
 */
using UnityEngine;

public class TriggerFragFx : MonoBehaviour {
	public int colorOffset;
	public int fragIndex;
	public bool useShards = true;
	
	private int colorId;
	private ParticleSystemManager	pManager;
		
	void Awake()
	{
		if(GetComponent<Enemy>() != null)
			colorId = GetComponent<Enemy>().colorId;
	}
	
	public void SetParticleManager(ParticleSystemManager pMan)
	{
		pManager = pMan;
	}
	
	public GameObject PillTouched(BlastInfo info)
	{
		// Invisible blasts, or useShards being false, produce no fragment and return null.
		if(!info.isVisible || !useShards) {
			return null;
		}
		
		GameObject frag = null;
		float mag = 0;
		Vector3 explosionCenter = Vector3.zero;
		float radius = 0;
		
		if(pManager == null)
			pManager = GetComponent<Enemy>().GetManager().particleManager;

		if(info.isColorized)
		{
			//pull the appropriate fragment out of the particle system
			frag = pManager.GetColoredFragObject(colorId + colorOffset);
			
			// Colorised hits use double force and twice the blast radius. Tablets scale force by
			// pillMass / tabletMass. Example: force 5, pillMass 1 and tabletMass 4 give 10 * 0.25
			// = 2.5 for a tablet.
			mag = GameSettings.getSettings().pillFragmentForce * 2;
			mag *= info.isTablet ? GameSettings.getSettings().pillMass / GameSettings.getSettings().tabletMass : 1;
			
			explosionCenter.Set(info.position.x, info.position.y, transform.position.z);
			
			radius = info.radius * 2;
		}
		else
		{
			//pull the appropriate fragment out of the particle system
			frag = pManager.GetNullFragObject(fragIndex);
			
			mag = GameSettings.getSettings().pillFragmentForce;
			mag *= info.isTablet ? GameSettings.getSettings().pillMass / GameSettings.getSettings().tabletMass : 1;
			
			// Uncolorised hits raise the centre one unit above the hit and leave radius at 0.
			explosionCenter = new Vector3(info.position.x, info.position.y, transform.position.z) + new Vector3(0, 1, 0);
		}
		
		frag.transform.position = transform.position;
		frag.transform.rotation = transform.rotation;
		// Iterates the fragment's direct children, each of which must have a rigidbody.
		foreach(Transform t in frag.transform)
		{
			t.rigidbody.AddExplosionForce(mag, explosionCenter, radius, 0, ForceMode.Impulse);
		}

		return frag;
	}
	
	public void SetRigidbodyInfo(bool useGravity, float mass, float drag, float angularDrag)
	{
        Rigidbody body = GetComponent<Rigidbody>();
		
		body.useGravity = useGravity;
		
		body.mass = mass;
		body.drag = drag;
		body.angularDrag = angularDrag;
	}
}
