/*
 * Builds four thin bars around the game camera's view at startup, one for each screen edge, and
 * gives each bar its anchor, size and viewport position. Start calls CreateColorIndicator once.
 * That method parents a new container to the camera, so the bars follow it, and instantiates the
 * prefab four times through Parenter. Sizes come from two helpers: GetPixelSize gives the world
 * size of one screen pixel at depth 10, and GetWorldDimensions gives the world size of the whole
 * viewport at that depth. Thickness is therefore measured in pixels, and length spans the view.
 * The bars are stored in the order top, bottom, left, right.
 */
using UnityEngine;

public class ColorIndicator : MonoBehaviour {
	public ColorIndicatorBar	colorIndicatorBarPrefab;
	/// <summary>
	/// Bar thickness in screen pixels; it is multiplied by the world size of one pixel to get world
	/// units.
	/// </summary>
	public float						pixelThickness;
	
	private ColorIndicatorBar[] 		_colorIndicatorBars;
	
	public enum IndicatorPos {
		Bottom = 0,
		Left = 1,
		Right = 2,
		Top = 3
	}
	
	/// <summary>
	/// Read from the global settings on every access rather than cached.
	/// </summary>
	private Camera _cam
    {
		get { 
			return Settings<GlobalReferenceSettings>.Instance.game.gameCamera; 
		}
	}

	// Use this for initialization
	void Start () {
		CreateColorIndicator();
	}
	
	void CreateColorIndicator()
	{
		Transform container = new GameObject("ColorIndicator").transform;
		container.parent = _cam.transform;
		
		_colorIndicatorBars = new ColorIndicatorBar[4];
		
		// Example: if one pixel is 0.02 world units tall and pixelThickness is 3, the top and
		// bottom bars are 0.06 units tall.
		Vector2 pixelSize = GetPixelSize();
		Vector2 worldSize = GetWorldDimensions();
		
		Vector3 pos = Vector3.zero;
		Vector2 size = Vector3.zero;
		Vector2 viewportPos = Vector2.zero;
		
		//top bar
		viewportPos = new Vector2(0.5f, 1);
		// Depth 10 matches the depth used by both helpers and by ColorIndicatorBar.UpdatePosition,
		// so positions and sizes are measured on the same plane.
		pos = _cam.ViewportToWorldPoint(new Vector3(viewportPos.x, viewportPos.y, 10));
				
		ColorIndicatorBar barTop = Parenter.InstantiateAndParent<ColorIndicatorBar>(colorIndicatorBarPrefab, pos, transform.rotation, container, "Top Bar");
		
		size = new Vector2(worldSize.x, pixelSize.y * pixelThickness);
		barTop.Initialize(GeometricAnchorPoint.TOP_CENTER, size, viewportPos);
		
		_colorIndicatorBars[0] = barTop;
				
		//bottom bar
		viewportPos = new Vector2(0.5f, 0);
		pos = _cam.ViewportToWorldPoint(new Vector3(viewportPos.x, viewportPos.y, 10));
		
		ColorIndicatorBar barBottom = Parenter.InstantiateAndParent<ColorIndicatorBar>(colorIndicatorBarPrefab, pos, transform.rotation, container, "Bottom Bar");
		
		size = new Vector2(worldSize.x, pixelSize.y * pixelThickness);
		barBottom.Initialize(GeometricAnchorPoint.BOTTOM_CENTER, size, viewportPos);
		
		_colorIndicatorBars[1] = barBottom;
		
		//left bar
		Rect letterboxRect = Settings<GlobalHudSettings>.Instance.screenSettings.GetLetterboxViewportRect();
		
		// The left bar's x comes from the letterbox viewport rect's left edge, not from 0.
		viewportPos = new Vector2(letterboxRect.left, 0.5f);
		pos = _cam.ViewportToWorldPoint(new Vector3(viewportPos.x, viewportPos.y, 10));
				
		ColorIndicatorBar barLeft = Parenter.InstantiateAndParent<ColorIndicatorBar>(colorIndicatorBarPrefab, pos, transform.rotation, container, "Left Bar");
		
		size = new Vector2(pixelSize.x * pixelThickness, worldSize.y);
		barLeft.Initialize(GeometricAnchorPoint.MIDDLE_LEFT, size, viewportPos);
		
		_colorIndicatorBars[2] = barLeft;
				
		//right bar
		viewportPos = new Vector2(1, 0.5f);
		// The right bar's position mirrors the left bar's world position across world x = 0
		// instead of converting viewport (1, 0.5); that viewport value is only stored on the bar.
		pos = new Vector3(-pos.x, pos.y, pos.z);
				
		ColorIndicatorBar barRight = Parenter.InstantiateAndParent<ColorIndicatorBar>(colorIndicatorBarPrefab, pos, transform.rotation, container, "Right Bar");
		
		size = new Vector2(pixelSize.x * pixelThickness, worldSize.y);
		barRight.Initialize(GeometricAnchorPoint.MIDDLE_RIGHT, size, viewportPos);
		
		_colorIndicatorBars[3] = barRight;		
		
	}
	
	Vector2 GetPixelSize()
	{
		// A one-pixel step from screen (0,0) to (1,1) at depth 10; the difference gives the world
		// size of a pixel on each axis.
		Vector3 pos0 = _cam.ScreenToWorldPoint(new Vector3(0, 0, 10));
		Vector3 pos1 = _cam.ScreenToWorldPoint(new Vector3(1, 1, 10));
		
		return new Vector2(pos1.x - pos0.x, pos1.y - pos0.y);
	}
	
	Vector2 GetWorldDimensions()
	{
		// From viewport corner (0,0) to (1,1), giving the world width and height of the full view
		// at depth 10.
		Vector3 pos0 = _cam.ViewportToWorldPoint(new Vector3(1, 1, 10));
		Vector3 pos1 = _cam.ViewportToWorldPoint(new Vector3(0, 0, 10));

		return new Vector2(pos0.x - pos1.x, pos0.y - pos1.y);
	}
}
