/*
 * Serializable ring radii the crosshair eases toward after fire, miss and jam events.
 */
using UnityEngine;

[System.Serializable()]
public class CrosshairRingRadius
{
	public float fire;
	public float miss;
	public float jam;
}
