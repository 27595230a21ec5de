using UnityEngine;

/// <summary>
/// A rectangle cut into a 3x3 grid: the border keeps its width and its share of the texture while
/// the middle stretches, so the edges of the image do not deform when the size changes. The anchor
/// is the point that stays at the object's position.
/// </summary>
[AddComponentMenu("Geometry/Bordered Quad")]
public class BorderedQuad : GeometricPrimitive {

	#region members

	[SerializeField]
	private Vector2 _size = Vector2.one;

	[SerializeField]
	private GeometricAnchorPoint _anchor = GeometricAnchorPoint.MIDDLE_CENTER;

	// Width of the border in local units; it shrinks to half the smaller side of a small quad.
	[SerializeField]
	private float _border = 0.1f;

	// Share of the texture each border takes, at each end.
	[SerializeField]
	private float _uvBorder = 0.25f;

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

		int column = (int)_anchor % 3;
		int row = (int)_anchor / 3;
		float left = -_size.x * column / 2f;
		float bottom = _size.y * row / 2f - _size.y;
		float b = Mathf.Min(_border, Mathf.Min(Mathf.Abs(_size.x), Mathf.Abs(_size.y)) / 2f);

		float[] xs = { left, left + b, left + _size.x - b, left + _size.x };
		float[] ys = { bottom, bottom + b, bottom + _size.y - b, bottom + _size.y };
		float[] uvs = { 0, _uvBorder, 1 - _uvBorder, 1 };

		// Rows of four vertices from the bottom up.
		Vector3[] vertices = new Vector3[16];
		Vector2[] uv = new Vector2[16];
		Color[] colors = new Color[16];
		for (int j = 0; j < 4; j++) {
			for (int i = 0; i < 4; i++) {
				vertices[j * 4 + i] = new Vector3(xs[i], ys[j], 0);
				uv[j * 4 + i] = new Vector2(uvs[i] * uvTiling.x, uvs[j] * uvTiling.y) + uvOffset;
				colors[j * 4 + i] = color;
			}
		}

		// Two triangles per cell, wound as in Quad.
		int[] triangles = new int[9 * 6];
		int t = 0;
		for (int j = 0; j < 3; j++) {
			for (int i = 0; i < 3; i++) {
				int v = j * 4 + i;
				triangles[t++] = v;
				triangles[t++] = v + 4;
				triangles[t++] = v + 1;
				triangles[t++] = v + 4;
				triangles[t++] = v + 5;
				triangles[t++] = v + 1;
			}
		}

		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.colors = colors;

		mesh.RecalculateNormals();
	}

	#endregion methods
}
