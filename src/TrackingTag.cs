using UnityEngine;

/// <summary>
/// Holds the base tag name that TrackingManager reads and may extend with its custom suffix.
/// </summary>
public class TrackingTag : MonoBehaviour {
	public	string		trackingTagName;			// Main heirarchy for tracking tag naming convention
}
