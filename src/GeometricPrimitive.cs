using UnityEngine;

/// <summary>
/// Base of the mesh shapes: builds its mesh into the object's MeshFilter, drawn by the MeshRenderer.
/// Each instance owns its mesh; setting color or the UV tiling and offset redraws it.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public abstract class GeometricPrimitive : MonoBehaviour {

	#region members

	[SerializeField]
	private Color _primitiveColor = Color.white;

	[SerializeField]
	private Vector2 _uvTiling = Vector2.one;

	[SerializeField]
	private Vector2 _uvOffset = Vector2.zero;

	private MeshFilter _meshFilter;

	private Mesh _mesh;

	private bool _isInitialized;

	#endregion members

	#region properties

	public Color color {
		get { return _primitiveColor; }
		set {
			_primitiveColor = value;
			Draw();
		}
	}

	public Vector2 uvTiling {
		get { return _uvTiling; }
		set {
			_uvTiling = value;
			Draw();
		}
	}

	public Vector2 uvOffset {
		get { return _uvOffset; }
		set {
			_uvOffset = value;
			Draw();
		}
	}

	#endregion properties

	#region methods

	/// <summary>
	/// Fills the mesh with the shape's vertices, uv, triangles and colors.
	/// </summary>
	public abstract void GetMesh(Mesh mesh);

	/// <summary>
	/// Sets up what the shape needs before its first draw.
	/// </summary>
	public virtual void Init() {
	}

	void OnEnable() {
		Draw();
	}

	/// <summary>
	/// Rebuilds the mesh; the first call makes this instance's own mesh and runs Init.
	/// </summary>
	protected void Draw() {
		if (_meshFilter == null || _mesh == null) {
			_meshFilter = GetComponent<MeshFilter>();
			_mesh = new Mesh();
			_mesh.name = name;
			_meshFilter.sharedMesh = _mesh;
		}

		if (!_isInitialized) {
			_isInitialized = true;
			Init();
		}

		GetMesh(_mesh);
	}

	/// <summary>
	/// Empties the mesh, so arrays of a new length can be set.
	/// </summary>
	protected void ClearMesh() {
		if (_mesh != null)
			_mesh.Clear();
	}

	#endregion methods
}
