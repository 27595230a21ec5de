/*
 * Registers this object's camera with GlobalHudSettings on Start, and unregisters it on destroy if
 * both still exist.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class RegisterCameraToCursor : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		Settings<GlobalHudSettings>.Instance.RegisterCamera(camera);
	}
	
	void OnDestroy()
	{
		if (Settings<GlobalHudSettings>.Instance != null && camera != null)
		{
			Settings<GlobalHudSettings>.Instance.UnregisterCamera(camera);
		}
	}
}
