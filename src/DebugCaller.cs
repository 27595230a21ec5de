/*
 * Keeps one DebugCaller alive and has it drive the debug settings' key handling every frame.
 */
using UnityEngine;

public class DebugCaller : MonoBehaviour
{
	private bool _showPanel = false;
	
	private DebugSettings _settings { get { return Settings<DebugSettings>.Instance; } }

	void Start ()
	{
		var g = GameObject.Find("DebugCaller");
		if (g != null && g != gameObject)
			Destroy(this.gameObject);
	}
	
	void Update ()
	{
		_settings.UpdateDebug();
	}
}
