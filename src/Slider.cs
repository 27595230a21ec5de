/*
 * A horizontal slider built from a background quad, a fill quad, a tip quad and indicator wedges;
 * its value follows the LockedCursorMover cursor while dragged. OnCursorDown starts a drag. Each
 * Update then maps the cursor's screen x across the background to a value, and UpdateDisplay lays
 * out the fill, tip and wedges from currentValue / maxValue and raises ValueChanged. Because it
 * also runs in edit mode, Update resizes the pieces and the BoxCollider whenever height or width
 * changes. Colours come from the palette through IColorizable, with the player colour id choosing
 * between colorOne and colorTwo.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(BoxCollider))]
[ExecuteInEditMode]
public class Slider : MonoBehaviour, IColorizable 
{
	public float minValue;
	public float maxValue;
	public Wedge[] indicators;
	public Quad background;
	public Quad mainFill;
	public Quad tipFill;
	public float indicatorBuffer;
	public float height = 1f;
	public float width = 5f;
	/// <summary>
	/// Last applied sizes. Update compares against them and rebuilds only on change; starting at 0,
	/// any nonzero size is applied on the first frame.
	/// </summary>
	private float _lastHeight;
	private float _lastWidth;
	private float _lastIndicatorOffset;
	public Vector2 tipSize;
	public Vector2 colliderPadding;
	private BoxCollider _collider;
	
	public float indicatorFadeTime;
	
	/// <summary>
	/// Reset to indicatorFadeTime while dragging and counted down every frame; wedge alpha is this
	/// timer over indicatorFadeTime.
	/// </summary>
	private float _indicatorFadeTimer;
	
	private Color _indicatorMaxColor;
	
	public PaletteColorType bgColor;
	public PaletteColorType colorOne;
	public PaletteColorType colorTwo;
	public PaletteColorType tipColor;
	private PaletteColorType _sliderColor;
	private PaletteColorType _mainFillColor;

	private Palette _colors;
	
	private bool _registered;
	
	public delegate void SliderHandler(SliderHandlerArgs e);
	
	public event SliderHandler ValueChanged;
	
	private bool _isSliding;
	
	private float _currentValue;
	
	public float currentValue {
		get {
			return _currentValue;
		}
		set {
			_currentValue = value;
			UpdateDisplay();
		}
	}
	
	
	private bool _hasUserInput
	{
		get
		{
			return Input.GetMouseButton(0) || Input.touchCount > 0;
		}
	}
	
	private LockedCursorMover _cursor
	{
		get
		{
			return Settings<GlobalHudSettings>.Instance.cursorSettings.cursor;
		}
	}
	
	private Vector3 _inputPos
	{
		get
		{
			return _cursor.GetCursorPos();
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		_registered = false;
		// Requires at least one indicator. Its colour is the base for wedge alpha until a palette
		// supplies one.
		_indicatorMaxColor = indicators[0].color;
		_collider = GetComponent<BoxCollider>();
		
		// Going through the setter also lays out the display and raises ValueChanged.
		if (currentValue < minValue)
		{
			currentValue = minValue;
		}
		
		UpdateDisplay();
	}
	
	void OnDestroy()
	{
		Unregister();
	}
	
	void OnEnable()
	{
		// Before any palette has arrived _colors is null, so this only records the colour choice
		// for the next palette.
		ColorChange(Settings<ColorSettings>.Instance.playerColorId);
	}
	
	void Update () 
	{
		CheckRegistered();
		
		if (height != _lastHeight)
		{
			_lastHeight = height;
			UpdateHeight();
		}
		
		if (width != _lastWidth)
		{
			_lastWidth = width;
			UpdateWidth();
		}
		
		UpdatePosition();
		tipFill.size = tipSize;
		
		foreach (Wedge w in indicators)
		{
			Color c = _indicatorMaxColor;
			// Example: a fade time of 0.5 with 0.25 left gives alpha 0.5. While dragging, the
			// timer is refilled, so the wedges stay opaque.
			c.a = _indicatorFadeTimer / indicatorFadeTime;
			w.color = c;
		}
		
		// Stretches the fill so it ends exactly at the tip.
		mainFill.size = new Vector3(tipFill.transform.localPosition.x - mainFill.transform.localPosition.x, mainFill.size.y);
		
		_indicatorFadeTimer -= Time.deltaTime;
		
		if (_isSliding && Input.GetMouseButtonUp(0))
		{
			_isSliding = false;
		}
	}
	
	private void UpdatePosition()
	{
		if(_isSliding && _hasUserInput)
		{
			_indicatorFadeTimer = indicatorFadeTime;
			_currentValue = GetPositionValueBasedOnInput();
			UpdateDisplay();
		}
	}
	
	private float GetPositionValueBasedOnInput()
	{
		float returnValue = 0.0f;
		
		Vector3 size = new Vector3(background.size.x, background.size.y, 0.0f);
		float minX = Camera.main.WorldToScreenPoint(background.transform.position - size / 2.0f).x;
		float maxX = Camera.main.WorldToScreenPoint(background.transform.position + size / 2.0f).x;
		
		Vector3 cursorPos = _inputPos;
		
		if (cursorPos.x < minX)
		{
			returnValue = minValue;
		}
		else if (cursorPos.x > maxX)
		{
			returnValue = maxValue;
		}
		else
		{
			// Example: edges at 100 and 300, a cursor at 200 and maxValue 10 give percent 0.5 and
			// value 5. A cursor left of 100 gives minValue, and one right of 300 gives maxValue.
			float percent = (cursorPos.x - minX) / (maxX - minX);
			returnValue = Mathf.Clamp(maxValue * percent, minValue, maxValue);
		}
		
		return returnValue;
	}
	
	private void UpdateDisplay()
	{
		mainFill.transform.localPosition = new Vector3(background.size.x / -2.0f, 0, 0);
		// The fill is anchored at the left edge and grows with currentValue / maxValue. A
		// background 5 wide, value 3 and max 10 give a fill 1.5 wide and the tip at x = -1. With
		// maxValue 0 these float divisions give infinite or NaN sizes.
		mainFill.size = new Vector2(background.size.x * (currentValue / maxValue), mainFill.size.y);
		tipFill.transform.localPosition = new Vector3(background.size.x * (currentValue / maxValue) - background.size.x / 2.0f, 0,  -0.1f);
		
		foreach (Wedge w in indicators)
		{
			w.transform.localPosition = new Vector3(background.size.x * (currentValue / maxValue) - background.size.x / 2.0f, w.transform.localPosition.y, w.transform.localPosition.z);
		}
		
		// Fires on every layout, including those from the setter and from Start, not only on
		// drags.
		if (ValueChanged != null)
		{
			ValueChanged(new SliderHandlerArgs(currentValue));
		}
	}
	
	private void UpdateHeight()
	{
		mainFill.size = new Vector2(mainFill.size.x, _lastHeight);
		background.size = new Vector2(background.size.x, _lastHeight);
		
		bool even = true;
		foreach (Wedge indicator in indicators)
		{
			// Wedges alternate above and below the bar: height 1 and buffer 0.2 put the first at y
			// 0.7, the second at -0.7 and the third at 0.7.
			indicator.transform.localPosition = new Vector3(indicator.transform.localPosition.x, (_lastHeight / 2.0f + indicatorBuffer) * (even ? 1 : -1), indicator.transform.localPosition.z);
			even = !even;
		}
		
		if (_collider == null)
			_collider = GetComponent<BoxCollider>();
		// The collider covers the background plus colliderPadding, which keeps the slider a target
		// for the cursor's raycasts.
		_collider.size = new Vector3(background.size.x + colliderPadding.x, background.size.y + colliderPadding.y, 1);
	}
	
	private void UpdateWidth()
	{
		// The height is taken from mainFill, which UpdateHeight keeps equal to the background
		// height.
		background.size = new Vector2(_lastWidth, mainFill.size.y);
		
		float newX = background.transform.localPosition.x - background.size.x / 2;
		float newY = background.transform.localPosition.y;
		float newZ = background.transform.localPosition.z - 0.05f;
		
		mainFill.transform.localPosition = new Vector3(newX, newY, newZ);
		
		
		if (_collider == null)
			_collider = GetComponent<BoxCollider>();
		_collider.size = new Vector3(background.size.x + colliderPadding.x, background.size.y + colliderPadding.y, 1);
	}
	
	public Vector3 GetPosition(Transform t, float value)
	{
		Vector3 basePos = new Vector3(mainFill.transform.position.x, t.position.y, t.position.z);
		// World point for a value: mainFill's world x plus width * value / maxValue minus half the
		// width, with t's y and z.
		float offset = background.size.x * (value / maxValue) - background.size.x / 2;
		return basePos + new Vector3(offset, 0, 0);
	}
	
	public float GetOffsetForValue(float value)
	{
		// Distance from the left end for a value: width 5, value 3 and max 10 give 1.5.
		return background.size.x * (value / maxValue);
	}
	
	public void OnCursorDown()
	{
		_isSliding = true;
	}
	
	public void OnCursorUp()
	{
		_isSliding = false;
	}
	
	private void ColorChange(int id)
	{
		SetColor(id);
		OnPaletteChanged(_colors);
	}
	
	private void CheckRegistered()
	{
		if (!_registered && ColorManager.instance != null)
		{
			_registered = true;
			ColorManager.instance.Register(this);
		}
	}
	
	private void Unregister()
	{
		if (_registered)
		{
			_registered = false;
			ColorManager.instance.Unregister(this);
		}
	}
	
	/* IColorizable Functions */
	
	public void SetColor(int colorID)
	{
		if (colorID == 0)
		{
			_mainFillColor = _sliderColor = colorOne;
		}
		else
		{
			_mainFillColor = _sliderColor = colorTwo;
		}
	}
	
	public void OnPaletteChanged(Palette p)
	{
		_colors = p;
		// A null palette is stored but leaves the current colours in place.
		if (_colors == null)
			return;
		
		_indicatorMaxColor = p.GetColor(_sliderColor);
		tipFill.color = p.GetColor(tipColor);
		mainFill.color = p.GetColor(_mainFillColor);
	}
}

/// <summary>
/// Event data for ValueChanged, carrying the slider value at the time of the layout.
/// </summary>
public class SliderHandlerArgs : EventArgs
{
	public float newValue;
	public SliderHandlerArgs(float newVal)
	{
		newValue = newVal;
	}
}
