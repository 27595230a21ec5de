using UnityEngine;

/// <summary>
/// Holds no behaviour; attaching it changes nothing.
/// </summary>
public class MaintainTransform : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}	
}
