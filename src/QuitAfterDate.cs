/*
 * Quits on start unless today lies between startDate and quitDate inclusive and the WubCount key
 * is absent.
 */
using UnityEngine;

public class QuitAfterDate : MonoBehaviour {

	public 	string	startDate;
	public 	string	quitDate;
	
	void Start () {
		var sDate = (System.DateTime)System.DateTime.Today;
		var qDate = (System.DateTime)System.DateTime.Today;
		
		// An empty or unparseable date falls back to today.
		try {
			sDate = System.DateTime.Parse(startDate);
		} catch { }
		
		try {
			qDate = System.DateTime.Parse(quitDate);
		} catch { }
	

		Debug.Log("QuitAfterDate.cs is enabled. Build active within expiration dates: " + sDate + " to " + qDate);
		
		Debug.Log("Today is: " + System.DateTime.Today);
		
		if (System.DateTime.Today >= sDate && System.DateTime.Today <= qDate && !PlayerPrefs.HasKey("WubCount")) {
		} else {
			Debug.Log("Build Expired");
			StopAllCoroutines();
			Application.Quit ();
			// Setting the key makes later launches quit even within the range.
			PlayerPrefs.SetInt("WubCount", 1);
			
		}
	}
	
}
