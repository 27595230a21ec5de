using UnityEngine;

/// <summary>
/// A flat rectangle of the given size in the xy plane. The anchor is the point of the rectangle
/// that stays at the object's position, so a size change grows the quad away from it.
/// </summary>
[AddComponentMenu("Geometry/Quad")]
public class Quad : GeometricPrimitive {

	#region members

	[SerializeField]
	private Vector2 _size = Vector2.one;

	[SerializeField]
	private GeometricAnchorPoint _anchor = GeometricAnchorPoint.MIDDLE_CENTER;

	#endregion members

	#region properties

	public Vector2 size {
		get { return _size; }
		set {
			_size = value;
			Draw();
		}
	}

	public GeometricAnchorPoint anchor {
		get { return _anchor; }
		set {
			_anchor = value;
			Draw();
		}
	}

	#endregion properties

	#region methods

	public override void GetMesh(Mesh mesh) {
		mesh.Clear();

		// The anchor's column gives the left edge and its row the top edge, e.g. TOP_LEFT puts the
		// quad right of and below the position.
		int column = (int)_anchor % 3;
		int row = (int)_anchor / 3;
		float left = -_size.x * column / 2f;
		float bottom = _size.y * row / 2f - _size.y;
		float right = left + _size.x;
		float top = bottom + _size.y;

		mesh.vertices = new Vector3[] {
			new Vector3(left, bottom, 0),
			new Vector3(right, bottom, 0),
			new Vector3(right, top, 0),
			new Vector3(left, top, 0) };

		mesh.uv = new Vector2[] {
			new Vector2(0, 0) + uvOffset,
			new Vector2(uvTiling.x, 0) + uvOffset,
			uvTiling + uvOffset,
			new Vector2(0, uvTiling.y) + uvOffset };

		mesh.triangles = new int[] { 0, 3, 1, 3, 2, 1 };

		mesh.colors = new Color[] { color, color, color, color };

		mesh.RecalculateNormals();
	}

	#endregion methods
}
