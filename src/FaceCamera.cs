using UnityEngine;

/// <summary>
/// Only sets the attached animation to ping-pong; requires an Animation component.
/// </summary>
public class FaceCamera : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		animation.wrapMode = WrapMode.PingPong;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
