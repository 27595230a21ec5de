/*
 * Builds a flat four-corner strip between a start point and an end point, widened along the Y
 * axis, as a GeometricPrimitive. Each property setter stores its value and then calls the
 * inherited Draw, and GetMesh rebuilds the whole mesh from the stored fields.
 */
using UnityEngine;
[AddComponentMenu("Mesh/Line")]
public class Line : GeometricPrimitive {
    #region members
    [SerializeField]
    private float _width = 1;

    [SerializeField]
    private Vector3 _start = Vector3.zero;

    [SerializeField]
    private Vector3 _end = new Vector3(1, 0);

    #endregion members

    #region properties

    public float width {
        get { return _width; }
        set  {
            _width = value;
            Draw();
        }
    }
    /// <summary>
    /// The backing field is a Vector3, so setting through this Vector2 property sets z to zero, and
    /// reading drops z.
    /// </summary>
    public Vector2 start {
        get { return _start; }
        set {
            _start = value;
            Draw();
        }
    }
    public Vector2 end {
        get { return _end; }
        set {
            _end = value;
            Draw();
        }
    }

    #endregion properties

    #region methods

    public override void GetMesh(Mesh mesh) {
        mesh.Clear();

        // Order is start-bottom, end-bottom, end-top, start-top; start (0,0), end (1,0) and width
        // 1 give (0,-0.5), (1,-0.5), (1,0.5), (0,0.5).
        mesh.vertices = new Vector3[] {
            _start + new Vector3(0, -_width / 2, 0),
            _end + new Vector3(0, -_width/2, 0),
            _end + new Vector3(0, _width / 2, 0),
            _start + new Vector3(0, _width/2, 0) };

        mesh.uv = new Vector2[] {
            new Vector2(0, 0) + uvOffset,
            new Vector2(uvTiling.x, 0) + uvOffset,
            uvTiling + uvOffset,
            new Vector2(0, uvTiling.y) + uvOffset };

        // Triangles 0-3-1 and 3-2-1 share the edge between vertices 3 and 1 and together cover the
        // quad.
        mesh.triangles = new int[] { 0, 3, 1, 3, 2, 1 };

        mesh.colors = new Color[] { color, color, color, color };

        mesh.RecalculateNormals();
    }
		#endregion methods
}
