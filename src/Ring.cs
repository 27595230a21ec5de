using UnityEngine;

/// <summary>
/// A flat ring in the xy plane: the outer edge lies at radius and the band reaches thickness
/// inward, down to the centre at most.
/// </summary>
[AddComponentMenu("Geometry/Ring")]
public class Ring : GeometricPrimitive {

	#region members

	[SerializeField]
	private float _radius = 1;

	[SerializeField]
	private float _thickness = 0.1f;

	[SerializeField]
	private int _numSections = 32;

	#endregion members

	#region properties

	public float radius {
		get { return _radius; }
		set {
			_radius = value;
			Draw();
		}
	}

	#endregion properties

	#region methods

	public override void GetMesh(Mesh mesh) {
		mesh.Clear();

		RingSection[] sections = GetSections();

		// Two vertices per section, inner then outer; the last section repeats the first point so
		// the texture wraps once around the ring.
		Vector3[] vertices = new Vector3[sections.Length * 2];
		Vector2[] uv = new Vector2[vertices.Length];
		Color[] colors = new Color[vertices.Length];
		for (int i = 0; i < sections.Length; i++) {
			float u = (float)i / (sections.Length - 1) * uvTiling.x + uvOffset.x;
			vertices[i * 2] = sections[i].inner;
			vertices[i * 2 + 1] = sections[i].outer;
			uv[i * 2] = new Vector2(u, uvOffset.y);
			uv[i * 2 + 1] = new Vector2(u, uvOffset.y + uvTiling.y);
			colors[i * 2] = color;
			colors[i * 2 + 1] = color;
		}

		// One quad of two triangles between each pair of sections, wound as in Wedge.
		int[] triangles = new int[(sections.Length - 1) * 6];
		for (int i = 0; i < sections.Length - 1; i++) {
			triangles[i * 6] = i * 2;
			triangles[i * 6 + 1] = i * 2 + 1;
			triangles[i * 6 + 2] = i * 2 + 2;

			triangles[i * 6 + 3] = i * 2 + 2;
			triangles[i * 6 + 4] = i * 2 + 1;
			triangles[i * 6 + 5] = i * 2 + 3;
		}

		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.colors = colors;

		mesh.RecalculateNormals();
	}

	/// <summary>
	/// The inner and outer point at each step around the ring, clockwise from +y.
	/// </summary>
	RingSection[] GetSections() {
		int count = Mathf.Max(3, _numSections);
		float innerRadius = Mathf.Max(0, _radius - _thickness);
		RingSection[] sections = new RingSection[count + 1];

		for (int i = 0; i <= count; i++) {
			float angle = (float)i / count * 2 * Mathf.PI;
			Vector3 direction = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0);
			sections[i].inner = direction * innerRadius;
			sections[i].outer = direction * _radius;
		}

		return sections;
	}

	#endregion methods
}
