/*
 * Serializable force sizes applied to crosshair corner springs for fire, miss and jam events.
 */
using UnityEngine;

[System.Serializable]
public class CrosshairCornerForce
{
	public float fire;
	public float miss;
	public float jam;
}
