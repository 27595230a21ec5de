/*
 * Logs the watched material every frame and reads its _HighlightColor.
 */
using UnityEngine;

public class MaterialDebugger : MonoBehaviour
{
	public Material materialToWatch;

	void Update ()
	{
		Debug.Log(materialToWatch);
		
		materialToWatch.GetColor("_HighlightColor");
	}
}
