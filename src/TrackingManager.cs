using UnityEngine;

public class TrackingManager : MonoBehaviour {
	public string		trackingTag;	// Tracking variable used for all events
	public string		customTag;		// optional suffix appended to the tracking tag

	public TrackingTag	trackingTagPrefab;

	void Start()
	{
		GetTrackingTag();

		Google.analytics.logPageView("Start");
	}

	public void GetTrackingTag()
	{
		// trackingTagPrefab must be assigned; a custom tag is appended after "_", e.g. "Main" and
		// "Beta" give "Main_Beta".
		trackingTag = trackingTagPrefab.trackingTagName;

		if (!string.IsNullOrEmpty(customTag))
		{
			trackingTag = trackingTag + "_" + customTag;
		}

		Debug.Log("Tracking Tag name set to: " + trackingTag);
	}
}
