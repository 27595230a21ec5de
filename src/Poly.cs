/*
 * Draws a flat regular polygon as a triangle fan on the object's MeshFilter, in edit mode as well
 * as play mode. Each property setter stores its value and calls _Draw, which fetches or creates
 * the shared mesh when needed, then rebuilds the vertices, triangles, colours and UVs and
 * recomputes normals. Start and OnEnable redraw, and OnDisable destroys the mesh only while
 * playing.
 */
using UnityEngine;

[AddComponentMenu("Geometry/Poly")]
[RequireComponent (typeof (MeshFilter))]
[RequireComponent (typeof (MeshRenderer))]
[ExecuteInEditMode()]
public class Poly : MonoBehaviour {

	#region members

	private MeshFilter _meshFilter;

	private Mesh _mesh;

	[SerializeField()]
	private float _startAngle;

	[SerializeField()]
	private float _radius = 1;

	[SerializeField()]
	private int _sides = 6;

	[SerializeField()]
	private Color _color = Color.white;

	#endregion members

	#region properties

	public int sides {
		get {
			return _sides;
		}

		set {
			_sides = Mathf.Max (1, value);
			_Draw ();
		}
	}

	public float radius {
		get { 
			return _radius;
		}

		set {
			_radius = value;
			_Draw ();
		}
	}

	public float startAngle {
		get {
			return _startAngle;
		}

		set {
			_startAngle = value;
			_Draw ();
		}
	}

	public Color color {
		get {
			return _color;
		}

		set {
			_color = value;
			_Draw ();
		}
	}

	#endregion properties 

	#region methods

	void Start ()
	{
		_Draw();
	}

	public void SetColor(Color value)
	{
		color = value;
	}

	public void OnDisable() {
		// After Destroy, Unity's null check on _mesh reports true, so the next _Draw calls
		// _GetReferences and gets a new mesh.
		if (Application.isPlaying)
			Destroy (_mesh);
	}

	public void OnEnable() {
		_Draw ();
	}

	private void _Draw() {
		if (_meshFilter == null || _mesh == null) 
			_GetReferences ();

		_mesh.Clear ();

		// Vertex 0 is the centre, followed by one rim vertex per side.
		Vector3[] vertices = new Vector3[_sides + 1];
		Color[] colors = new Color[_sides + 1];
		float startRad = _startAngle * Mathf.PI / 180f;
		// Angle between rim vertices; 6 sides give 60 degrees, about 1.047 radians.
		float diffRad = 360f / _sides * Mathf.PI / 180f;
		var worldToLocal = transform.worldToLocalMatrix;

		// Points are placed in world space around the object and mapped back to local space, so
		// the polygon keeps its world radius in the world XZ plane despite the object's rotation
		// or scale.
		vertices [0] = worldToLocal.MultiplyPoint (transform.position);
		colors [0] = _color;

		for (int i=1; i<vertices.Length; i++) {
			// Sine goes to x and cosine to z, so angle 0 points along +Z and angles increase
			// toward +X.
			float x = transform.position.x + Mathf.Sin (startRad) * _radius;
			float z = transform.position.z + Mathf.Cos (startRad) * _radius;
			
			vertices [i] = worldToLocal.MultiplyPoint (new Vector3 (x, transform.position.y, z));
			colors [i] = _color;
			
			startRad += diffRad;

		}

		int[] triangles = new int[_sides * 3];

		// For 6 sides this loop makes triangles 0-1-2 through 0-5-6.
		for (int i = 0; i< triangles.Length / 3 - 1; i++) {
			triangles [i * 3] = 0;
			triangles [i * 3 + 1] = i + 1;
			triangles [i * 3 + 2] = i + 2;
		}

		// The last triangle wraps back to rim vertex 1, for example 0-6-1, which closes the fan.
		int index = triangles.Length / 3 - 1;
		triangles [index * 3] = 0;
		triangles [index * 3 + 1] = index + 1;
		triangles [index * 3 + 2] = 1;

		Vector2[] uv = new Vector2[vertices.Length];
		uv [0] = Vector2.zero;
		for (int i = 1; i< uv.Length; i++) {
			// Rim UVs run along the top edge at i divided by the vertex count, so with 6 sides
			// they go from (1/7,1) to (6/7,1).
			uv [i] = Vector2.Lerp (new Vector2 (0, 1), Vector2.one, (float)i / uv.Length);
		}

		_mesh.vertices = vertices;
		_mesh.triangles = triangles;
		_mesh.colors = colors;
		_mesh.uv = uv;

		_mesh.RecalculateNormals ();
	}

	private void _GetReferences() {
		_meshFilter = GetComponent<MeshFilter> ();
		
		// When no mesh is assigned a new one is created; otherwise the existing shared mesh is
		// reused and overwritten.
		if (!_meshFilter.sharedMesh)
			_meshFilter.sharedMesh = new Mesh ();
		
		_mesh = _meshFilter.sharedMesh;
	}

	#endregion methods

}
