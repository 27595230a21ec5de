/*
 * Builds a flat ring sector in the XY plane. It lies between an inner and an outer radius, spans
 * from one angle to another in degrees, and is split into segments. Init sizes the vertex, UV,
 * triangle and colour arrays from the segment count and fills the fixed triangle indices. GetMesh
 * calls FillArrays to recompute positions, colours and UVs in those arrays, then hands them to the
 * mesh, so the arrays must already match the current segment count. That is why the segments
 * setter clears the mesh and reruns Init before drawing, while the other setters only redraw.
 */
using UnityEngine;

[AddComponentMenu("Geometry/Wedge")]
public class Wedge : GeometricPrimitive {

    # region members

    [SerializeField]
    private float _innerRadius;

    [SerializeField]
    private float _fromAngle;

    [SerializeField]
    private float _radius = 1;

    [SerializeField]
    private float _toAngle = 90;

    [SerializeField]
    private int _segments = 10;

    [SerializeField]
    private Vector3[] _vertices = new Vector3[0];

    [SerializeField]
    private Vector2[] _uv = new Vector2[0];

    [SerializeField]
    private int[] _triangles = new int[0];

    [SerializeField]
    private Color[] _colors = new Color[0];

    #endregion members

    #region properties

    public int segments {
        get {
            return _segments;
        }

        set {
            _segments = Mathf.Max(1, value);
            ClearMesh();
            Init();
            Draw();
        }
    }

    public float radius {
        get {
            return _radius;
        }

        set {
            _radius = value;
            Draw();
        }
    }

    public float innerRadius {
        get {
            return _innerRadius;
        }
        set {
            _innerRadius = value;
            Draw();
        }
    }

    public float fromAngle {
        get {
            return _fromAngle;
        }
        set {
            _fromAngle = value;
            Draw();
        }
    }

    public float toAngle {
        get {
            return _toAngle;
        }
        set {
            _toAngle = value;
            Draw();
        }
    }

    #endregion properties

    #region methods

    public override void Init()
    {
        // Each of the segments+1 boundaries has an inner and an outer vertex, so 10 segments give
        // 22 vertices and 60 triangle indices.
        _vertices = new Vector3[_segments * 2 + 2];
        _uv = new Vector2[_vertices.Length];
        _triangles = new int[_segments * 2 * 3];
        _colors = new Color[_segments * 2 + 2];

        for (int i = 0; i < _triangles.Length / 6; i++)
        {

            // Segment i is covered by triangles (2i, 2i+1, 2i+2) and (2i+2, 2i+1, 2i+3), which
            // gives 0-1-2 and 2-1-3 for the first segment.
            _triangles[i * 6] = i * 2;
            _triangles[i * 6 + 1] = i * 2 + 1;
            _triangles[i * 6 + 2] = i * 2 + 2;

            _triangles[i * 6 + 3] = i * 2 + 2;
            _triangles[i * 6 + 4] = i * 2 + 1;
            _triangles[i * 6 + 5] = i * 2 + 3;
        }
    }

    public override void GetMesh(Mesh mesh) {
		FillArrays();

		mesh.vertices = _vertices;
		mesh.uv = _uv;
		mesh.triangles = _triangles;
		mesh.colors = _colors;

		mesh.RecalculateNormals ();
	}

    void FillArrays()
    {
        float angle = _fromAngle * Mathf.Deg2Rad;
        // Angle per segment; from 0 to 90 degrees over 10 segments each step is 9 degrees.
        float step = (_toAngle - _fromAngle) / _segments * Mathf.Deg2Rad;

        // Even indices are inner-radius vertices and odd indices are outer-radius vertices at the
        // same angle.
        for (int i = 0; i < _vertices.Length; i+=2)
        {
            // Sine goes to x and cosine to y, so angle 0 points along +Y and angles increase
            // toward +X.
            float x = Mathf.Sin(angle);
            float y = Mathf.Cos(angle);

            _vertices[i] = new Vector3(x * _innerRadius, y * _innerRadius, 0);
            _vertices[i + 1] = new Vector3(x * _radius, y * _radius, 0);

            _colors[i] = color;
            _colors[i + 1] = color;

            angle += step;

        }

        // The divisor _uv.Length - 2 is the index of the last pair, so the lerp factor runs from 0
        // to 1; with 10 segments i goes 0, 2, …, 20 and the factor is i/20.
        for (int i = 0; i < _uv.Length; i += 2)
        {
            // Inner-edge UVs lie along the bottom of the tile and outer-edge UVs along the top,
            // each pair spread by its angle step, from the first edge to the last.
            _uv[i] = Vector2.Lerp(new Vector2(uvOffset.x, uvOffset.y), new Vector2(uvOffset.x + uvTiling.x, uvOffset.y), (float)i / (_uv.Length - 2));
            _uv[i + 1] = Vector2.Lerp(new Vector2(uvOffset.x, uvOffset.y + uvTiling.y), new Vector2(uvOffset.x + uvTiling.x, uvOffset.y + uvTiling.y), (float)i / (_uv.Length - 2));

        }

    }
    #endregion methods

}
