/*
 * Describes one absorber blast: its centre, radius, whether colours matched, visibility and the
 * tablet flag. It is sent with the PillTouched message.
 */
using UnityEngine;

public class BlastInfo {
	public float radius;
	public Vector3 position;
	public bool isColorized;
	public bool isVisible;
	public bool isTablet;
	
	public BlastInfo(Vector3 position, float radius, bool isColorized, bool isVisible, bool isTablet) {
		this.position = position;
		this.radius = radius;
		this.isColorized = isColorized;
		this.isVisible = isVisible;
		this.isTablet = isTablet;
	}
}
