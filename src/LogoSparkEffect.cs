/*
 * Draws a jagged spark strip between two moving endpoints as a generated mesh, both in edit mode
 * and in play. Each Update clamps progression and numPoints, then lerps each endpoint from its
 * start to its end position by progression. It walks a random path of numPoints points from the
 * first endpoint to the second and calls the inherited Draw. GetMesh turns those points into a
 * strip two vertices wide. The point, vertex, uv, triangle and colour arrays are all sized from
 * numPoints and are reallocated together whenever the count changes. The renderer is shown only
 * while targetAnimation plays.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LogoSparkEffect : GeometricPrimitive {

	public Vector3 firstStartPosition;
	public Vector3 firstEndPosition;
	public Vector3 secondStartPosition;
	public Vector3 secondEndPosition;
	public float width;
	public int numPoints;
	public float maxDivergence;
	public float progression;
	Vector3 currentFirstPosition;
	Vector3 currentSecondPosition;
	
	[SerializeField] Vector3[] points = new Vector3[2];
	[SerializeField]
	Vector3[] vertices = new Vector3[4];
	[SerializeField]
	Vector2[] uv = new Vector2[4];
	[SerializeField]
	int[] triangles = new int[6];
	[SerializeField]
	Color[] colors = new Color[4];

	public Animation targetAnimation;

	// Use this for initialization
	void Start () {

		// Example: numPoints 10 gives 10 points, 20 vertices, uvs and colours, and 54 triangle
		// indices.
		points = new Vector3[numPoints];		
		vertices = new Vector3[numPoints*2];
		triangles = new int[(numPoints - 1) * 6];
		uv = new Vector2[numPoints*2];
		colors = new Color[numPoints*2];
		
	}

	public void Play()
	{
		animation.Rewind();
		animation.Play();
	}

	void OnEnable()
	{
		points = new Vector3[numPoints];		
		vertices = new Vector3[numPoints*2];
		triangles = new int[(numPoints - 1) * 6];
		uv = new Vector2[numPoints*2];
		colors = new Color[numPoints*2];
	}
	
	// Update is called once per frame
	void Update () {
				
		// Falls back to this object's own Animation component.
		if(targetAnimation == null)
			targetAnimation = animation;

		if(targetAnimation != null)
			renderer.enabled = targetAnimation.isPlaying;
		
		progression = Mathf.Clamp(progression, 0, 1);
		// At least two points keep one segment in the strip; at most 300.
		numPoints = Mathf.Clamp(numPoints, 2, 300);
		
		if (numPoints != points.Length)
		{		
			points = new Vector3[numPoints];		
			vertices = new Vector3[numPoints*2];
			triangles = new int[(numPoints - 1) * 6];
			uv = new Vector2[numPoints*2];
			colors = new Color[numPoints*2];
		}
		
		currentFirstPosition = Vector3.Lerp(firstStartPosition, firstEndPosition, progression);
		currentSecondPosition = Vector3.Lerp(secondStartPosition, secondEndPosition, progression);
		
		Vector3 pointer = currentFirstPosition;
		// Each step is between 0.6 and 1.6 times spacing long, aimed at the second endpoint and
		// turned by up to maxDivergence degrees about z. Example: distance 10 and numPoints 10
		// give steps of 0.6 to 1.6 units.
		float spacing = Vector3.Distance(currentFirstPosition, currentSecondPosition)/numPoints;
		
		for(int i=0; i < numPoints-1; i++)
		{
			points[i] = pointer;
			Vector3 dir = (currentSecondPosition - pointer).normalized;
			Quaternion diverge = Quaternion.AngleAxis(Random.Range(-maxDivergence, maxDivergence), Vector3.forward);
			dir = diverge * dir;
			dir = dir * (0.6f * spacing + Random.value * spacing);
			pointer = pointer + dir;
		}
		// The last point is snapped to the exact endpoint, wherever the random walk ended.
		points[numPoints-1] = currentSecondPosition;
		
		Draw ();
		
	}
		
	/// <summary>
	/// For each point but the last, the up vector is orthonormalised against the segment direction
	/// to get a perpendicular. Vertices sit half the width to either side of the point, and uv x is
	/// i/numPoints.
	/// </summary>
	public override void GetMesh (Mesh mesh) {
		
		for(int i=0; i < numPoints-1; i++)
		{
			Vector3 dir = points[i+1] - points[i];
			Vector3 upDir = Vector3.up;
			Vector3.OrthoNormalize(ref dir, ref upDir);
			
			vertices[2*i] = points[i] + upDir * 0.5f * width;
			vertices[2*i+1] = points[i] - upDir * 0.5f * width;
			
			uv[2*i] = new Vector2(i * 1.0f/numPoints, 1.0f);
			uv[2*i+1] = new Vector2(i * 1.0f/numPoints, 0.0f);
			
			colors[2*i] = base.color;
			colors[2*i+1] = base.color;
		}
		
		// The final vertex pair is offset along the second endpoint's travel direction rather than
		// perpendicular to the last segment, and gets uv x of 1.
		Vector3 dirLast = (secondEndPosition - secondStartPosition).normalized;
		vertices[vertices.Length-2] = currentSecondPosition + dirLast * 0.5f * width;
		vertices[vertices.Length-1] = currentSecondPosition - dirLast * 0.5f * width;
		
		uv[vertices.Length-2] = new Vector2(1, 1);
		uv[vertices.Length-1] = new Vector2(1, 0);
		
		colors[vertices.Length-2] = base.color;
		colors[vertices.Length-1] = base.color;
		
		// Segment i joins vertices 2i to 2i+3 as the triangles (2i, 2i+2, 2i+1) and (2i+1, 2i+2,
		// 2i+3).
		for(int i=0; i < numPoints-1; i++)
		{
			triangles[6*i] = 2*i;
			triangles[6*i+1] = 2*i + 2;
			triangles[6*i+2] = 2*i + 1;
			
			triangles[6*i+3] = 2*i + 1;
			triangles[6*i+4] = 2*i + 2;
			triangles[6*i+5] = 2*i + 3;
		}
		
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uv;
		mesh.colors = colors;
	}
			
	void OnDrawGizmos() {
		
		// Gizmos use local space, so the stored positions are treated as local to this transform.
		Gizmos.matrix = transform.localToWorldMatrix;
		
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(firstStartPosition, 0.2f);
		Gizmos.DrawWireSphere(secondStartPosition, 0.2f);
		
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(firstEndPosition, 0.2f);
		Gizmos.DrawWireSphere(secondEndPosition, 0.2f);
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(currentFirstPosition, 0.2f);
		Gizmos.DrawWireSphere(currentSecondPosition, 0.2f);
		
		for(int i=0; i < numPoints-1; i++)
		{
			Gizmos.DrawLine(points[i], points[i+1]);
		}
		
	}
}
