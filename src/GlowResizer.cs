using UnityEngine;

public class GlowResizer : MonoBehaviour
{
	public Quad target;
	public Quad targetMax;
	public Vector3 thinnestPosition;
	public float thinnestX;
	public Vector3 widestPosition;
	public float widestX;
	
	public float highestAlpha;
	private Color _finalColor;
	
	private Quad _quad;
	private Transform _transform;
	
	void Start()
	{
		_quad = GetComponent<Quad>();
		_transform = transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// use the flash as a radio of sorts
		float targetRatio = target.size.x / targetMax.size.x;
		
		// scale and lerp the x size
		float finalSize = Mathf.Lerp(thinnestX, widestX, targetRatio);
		_quad.size = new Vector2(finalSize, _quad.size.y);
		
		// use combined alpha
		_finalColor = new Color(_quad.color.r, _quad.color.g, _quad.color.b,
			Mathf.Lerp(0, highestAlpha, targetRatio));
		_quad.color = _finalColor;
		
		// lerp the position
		_transform.localPosition = Vector3.Lerp(thinnestPosition, widestPosition, targetRatio);
	}
}
