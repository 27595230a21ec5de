/*
 * Emits particles from a legacy emitter wherever a touch is moving, and under the held left mouse
 * button in the editor only. Each emission first moves this object to that point.
 */
using UnityEngine;

public class MouseFollow : MonoBehaviour {
	public ParticleEmitter emitter;
	public float radius = 1;
	public float maxParticles = 100;
	
	// Update is called once per frame
	void Update () 
	{
		foreach (Touch t in Input.touches)
		{
			// Began and Moved touches emit; Stationary, Ended and Canceled ones do not.
			if (t.phase != TouchPhase.Canceled && t.phase != TouchPhase.Ended && t.phase != TouchPhase.Stationary)
			{
				Emit(t.position);
			}
		}
		
        if ( Application.isEditor && Input.GetMouseButton ( 0 ) )
		{
			Emit(Input.mousePosition);
        }
	}

	void Emit ( Vector2 screenPoint )
	{
		if (emitter.particleCount < maxParticles)
		{
			// The depth is half of far minus near, measured from the camera: near 0.3 and far 1000
			// give 499.85.
			Vector3 target = Camera.main.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, ((Camera.main.farClipPlane - Camera.main.nearClipPlane) * 0.5f)));
			
			transform.position = target;
			
			emitter.Emit();
		}
	}
	
	void OnDrawGizmos ()
	{
		Vector3 mousePos3d = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, ((Camera.main.farClipPlane - Camera.main.nearClipPlane) * 0.5f)));
		Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(mousePos3d, radius);
	}
}
