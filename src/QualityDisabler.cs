/*
 * Deactivates this object on start if the quality level is below enabledIfHigher.
 */
using UnityEngine;

public class QualityDisabler : MonoBehaviour {

	public	int		enabledIfHigher;
	
	void Start () {
		if (QualitySettings.GetQualityLevel() < enabledIfHigher) {
			gameObject.SetActive(false);	
		}
	}
}
