/*
 * Deletes the PlayerPrefs entry named by keyToDelete when the scene starts.
 */
using UnityEngine;

public class ClearPlayerPrefs : MonoBehaviour {

	public string keyToDelete;
	
	void Start()
	{
		PlayerPrefs.DeleteKey(keyToDelete);
	}
}
