/*
 * Draws a wire sphere of the given radius at this object in the editor, yellow by default.
 */
using UnityEngine;

public class DebugWireSphere : MonoBehaviour
{
	public Color color = Color.yellow;
	public float radius = 0.5f;

	void OnDrawGizmos()
	{	
		Gizmos.color = color;        
        Gizmos.DrawWireSphere(transform.position, radius);
	}
}
