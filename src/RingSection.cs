/*
 * Holds a pair of positions, one named inner and one named outer.
 */
using UnityEngine;

struct RingSection
{
	public Vector3 inner;
	public Vector3 outer;
}
