/*
 * One weapon mount: an offset from the ship and Euler angles in degrees.
 */
using System;
using UnityEngine;

[Serializable]
public class GunshipWeaponAnchor
{
    public Vector3 position;
    public Vector3 rotation;
}
