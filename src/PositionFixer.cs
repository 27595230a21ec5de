/*
 * Declares an empty internal class and a nine-value enum that names the points of a three-by-three
 * grid.
 */
using UnityEngine;

internal class PositionFixer
{
}

public enum GeometricAnchorPoint 
{ TOP_LEFT, 
  TOP_CENTER, 
  TOP_RIGHT, 
  MIDDLE_LEFT,
  MIDDLE_CENTER,
  MIDDLE_RIGHT,
  BOTTOM_LEFT,
  BOTTOM_CENTER, 
    BOTTOM_RIGHT }
