/*
 * Flies a particle effect to a life indicator or a given point, and destroys it once its particles
 * have died out. One of the SetTargets overloads must be called after spawning: it sets the final
 * position and the intermediate target, and broadcasts a color. Each frame the intermediate target
 * eases toward the final position, and the object eases toward that target.
 */
using UnityEngine;

public class ExtraLifeEffect : MonoBehaviour
{
	public ParticleSystem particles;
	public LifeIndicatorFlash flashPrefab;
	private Transform _transform;
	private Vector3 _lerpTargetPosition;
	private Vector3 _finalPosition;
	public float particleMoveSpeed = 0.25f;
	public float lerpSpeed = 0.15f;

	void Start ()
	{
		_transform = transform;
	}
	
	void Update ()
	{
		// Per-frame lerps depend on frame rate. With lerpSpeed 0.15, the target closes 18.75% of
		// its gap each frame, so the path bends.
		_lerpTargetPosition = Vector3.Lerp(_lerpTargetPosition,_finalPosition,lerpSpeed*1.25f);

		_transform.position = Vector3.Lerp(_transform.position,_lerpTargetPosition,lerpSpeed);
		_transform.LookAt(new Vector3(_lerpTargetPosition.x,_lerpTargetPosition.y,_transform.position.z));
		
		float distance = Vector3.Distance(_transform.position,_lerpTargetPosition);

		// Stop only ends emission, so the object is destroyed once the emitted particles have
		// expired.
		if (!particles.IsAlive())
			Destroy(this.gameObject);
		else if (distance <= 0.01f)
		{
			particles.Stop();
		}
		else if (distance <= 2f)
		{
			particles.Emit(50);
		}
	}

	public void SetTargets (LifeIndicator indicator,int colorId)
	{
		LifeIndicatorFlash flash = (LifeIndicatorFlash)(Object.Instantiate(flashPrefab,indicator.transform.position+Vector3.forward * -1,Quaternion.identity));
		flash.transform.parent = indicator.transform;

		_finalPosition = new Vector3(indicator.transform.position.x,indicator.transform.position.y,transform.position.z);

		// A random side is chosen so that the first target lies 10 units left or right of the
		// indicator, curving the path.
		float sign = Random.value < 0.5f ? -1 : 1;
		_lerpTargetPosition = _finalPosition + Vector3.right * sign * 10f;

		BroadcastMessage("ColorChange",colorId);
	}

	public void SetTargets (Vector3 pos,Vector3 offsetPos,int colorId)
	{
		// Keeping the object's own z means the movement stays in its current plane.
		_finalPosition = new Vector3(pos.x,pos.y,transform.position.z);

		_lerpTargetPosition = new Vector3(offsetPos.x,offsetPos.y,transform.position.z);
		BroadcastMessage("ColorChange",colorId);
	}
}
