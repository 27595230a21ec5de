using UnityEngine;

public class BasicMouseFollow : MonoBehaviour
{
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Places the object 2 units in front of the main camera, under the mouse.
		transform.position = Camera.main.ScreenToWorldPoint(new Vector3(
			Input.mousePosition.x, Input.mousePosition.y, 2
		));
	}
}
