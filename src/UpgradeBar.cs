using UnityEngine;

/// <summary>
/// Shows a product's upgrade level as a row of segments: one shown per upgrade level of the
/// product, the first currentUpgradeLevel of them in the filled colour.
/// </summary>
public class UpgradeBar : MonoBehaviour {
	public Quad[] segments;
	public Color filledColor = Color.white;
	public Color emptyColor = new Color(1, 1, 1, 0.25f);

	public void UpdateBar(PharmacyProduct product) {
		for (int i = 0; i < segments.Length; i++) {
			segments[i].renderer.enabled = i < product.totalUpgradeLevel;
			segments[i].color = (i < product.currentUpgradeLevel) ? filledColor : emptyColor;
		}
	}
}
