using UnityEngine;

/// <summary>
/// Draws the shield line with the LineRenderer on its object as points along local x from
/// -length/2 to length/2, dents it where an enemy touches the shield and lets it spring back.
/// </summary>
public class LineRendererDeformer : MonoBehaviour
{
	public int segments = 20;
	public float length = 10f;
	/// <summary>
	/// Depth of a dent at the touching point, along local -y.
	/// </summary>
	public float depth = 0.5f;
	/// <summary>
	/// Half width of a dent along x; it thins out linearly to this distance.
	/// </summary>
	public float spread = 1f;
	/// <summary>
	/// Share of a dent that springs back per second.
	/// </summary>
	public float recoverSpeed = 5f;

	private LineRenderer _line;
	private float[] _offsets;

	void Awake()
	{
		_line = GetComponent<LineRenderer>();
		_line.useWorldSpace = false;
		_offsets = new float[segments + 1];
		_line.SetVertexCount(segments + 1);
		Draw();
	}

	void Update()
	{
		for (int i = 0; i < _offsets.Length; i++)
		{
			_offsets[i] = Mathf.Lerp(_offsets[i], 0f, recoverSpeed * Time.deltaTime);
		}
		Draw();
	}

	/// <summary>
	/// Dents the line under the collider; a deeper dent already there is kept.
	/// </summary>
	public void Deform(Collider other)
	{
		float x = transform.InverseTransformPoint(other.transform.position).x;
		for (int i = 0; i < _offsets.Length; i++)
		{
			float distance = Mathf.Abs(PointX(i) - x);
			if (distance < spread)
			{
				_offsets[i] = Mathf.Min(_offsets[i], -depth * (1f - distance / spread));
			}
		}
		Draw();
	}

	private float PointX(int i)
	{
		return -length / 2f + length * i / segments;
	}

	private void Draw()
	{
		for (int i = 0; i < _offsets.Length; i++)
		{
			_line.SetPosition(i, new Vector3(PointX(i), _offsets[i], 0f));
		}
	}
}
