using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(BoxCollider))]
public class Scrollbar : MonoBehaviour, IColorizable {
	public delegate void SliderHandler(SliderHandlerArgs e);
	public event SliderHandler ValueChanged;

	public float		minValue;
	public float		maxValue;

	public float		scrollSpeed    = 30; 
	public float		height		   = 5;
	public float		width		   = 1;
	public float		bgColorAlpha   = 0.25f;

	public Wedge[]		indicators;
	public Quad			background;
	public Quad			mainFill;
	public Quad			tipFill;

	private BoxCollider	_collider;
	private float		lerpSpeed	   = 0.33f;
	public  float		indicatorBuffer;
	public	float		mainFillHeight;

	public	Vector2		tipSize;
	public	Vector2		colliderPadding;

    private float		_lastHeight;
	private float		_lastWidth;
	private float		_lastIndicatorOffset;

	public float		indicatorFadeTime;
	private float		_indicatorFadeTimer;	
	private Color		_indicatorMaxColor;

	public	PaletteColorType colorOne;
	public	PaletteColorType colorTwo;
	public	PaletteColorType tipColor;
	
	private PaletteColorType _sliderColor;
	private PaletteColorType _mainFillColor;

	private	Palette				_colors;
	private	bool				_registered;

	private	bool				_isSliding;

	private Vector3 _mainFillTarget;
	
	private float _currentValue;
    /// <summary>
    /// Setting the value redraws at once, which also raises ValueChanged.
    /// </summary>
    public  float currentValue
    {
        get { return _currentValue; }
        set
        {
			_currentValue = value;
			UpdateDisplay();
        }
    }

	private bool _hasUserInput {
		get {
			// True while the left mouse button is held or any touch is active.
			return Input.GetMouseButton(0) || Input.touchCount > 0;
		}
	}

	private LockedCursorMover _cursor {
		get { return Settings<GlobalHudSettings>.Instance.cursorSettings.cursor; }
	}

	private Vector3 _inputPos {
		get { return _cursor.GetCursorPos(); }
	}

	void Start()
	{
		_registered			= false;
		_collider 			= GetComponent < BoxCollider >();
		// Requires at least one indicator; its colour becomes the full-opacity colour for fading.
		_indicatorMaxColor	= indicators[0].color;

		_mainFillTarget = mainFill.transform.position;

		// Raises a value below the range to minValue; values above maxValue are not clamped here.
		if (currentValue < minValue) {
			currentValue = minValue;
		}

		//this will make sure all positions get updated accordingly
		//based on the values set in the inspector
		UpdateDisplay();
	}

	void OnDestroy() {
		//remove ties to the color manager
		if (_registered)
		{
			_registered = false;
			ColorManager.instance.Unregister(this);
		}
	}

	void OnEnable() {
		//call the change first time, so that we force our colors to the right one
		ColorChange(Settings<ColorSettings>.Instance.playerColorId);
	}
	
	/// <summary>
	/// Order matters: colours, then inspector size changes, then input, then drawing with the new
	/// value.
	/// </summary>
	void Update()
	{
		//just in case the color manager didn't exist when were initializing
		//check here for it
		CheckColorManagerRegistration();

		//check for any modifications made in the inspector
		CheckIfEditorValuesChanged();
		
		//update our current value if we are updating by the mouse slider
		UpdatePosition();

		//update the mesh to the current values
		UpdateDisplay();

		//drop the indicator fade timer
		_indicatorFadeTimer -= Time.deltaTime;
	}

	void UpdateDisplay()
	{
		//force the volume fill to always render
		mainFill.size = new Vector2(width, mainFillHeight);

		// Skips positioning when the value is NaN or the range is empty or non-positive, avoiding
		// division by zero.
		if (float.IsNaN(_currentValue) || maxValue <= 0 || maxValue-minValue <= 0) {
			//could get here if we don't have a save file
			return;
		}

		//determine the appropriate fill height, with a clamped value
		UpdateMainFillPosition();

		//then move the tip picker to match the height
		tipFill.transform.localPosition = new Vector3(0, -background.size.y * GetCurrentDecimalValue() + background.size.y/2, -0.1f);
		
		//then move the indicators into place
		foreach (Wedge w in indicators)
		{
			w.transform.localPosition = new Vector3(w.transform.localPosition.x, -background.size.y * GetCurrentDecimalValue() + background.size.y/2, w.transform.localPosition.z);
		}
		
		//notify any audio sliders to do their work
		if (ValueChanged != null) {
			// Fires every time the display updates, so listeners get the value every frame, not
			// only on change.
			ValueChanged(new SliderHandlerArgs(_currentValue));
		}
		
		//now update the alpha channel
		foreach (Wedge w in indicators)
		{
			Color c = _indicatorMaxColor;
			// Alpha falls from 1 to 0 over indicatorFadeTime after a drag; the timer keeps
			// decreasing so alpha can go negative.
			c.a = _indicatorFadeTimer/indicatorFadeTime;
			w.color = c;
		}

		tipFill.size = tipSize;
	}
	
	void UpdatePosition()
	{
		//check if we are sliding any of the onscreen indicators only if there is user input
		if (_isSliding && _hasUserInput)
		{

			//reset the time we want our indicators to show
			_indicatorFadeTimer = indicatorFadeTime;

			// Writes the backing field directly; the display is refreshed later in the same
			// Update.
			_currentValue = GetPositionValueBasedOnInput();
		}
		
		//finally, check if we've released our sliding indicator
		if (_isSliding && CheckIfUserInputReset())
		{
			_isSliding = false;
		}
		

		
	}
	
	void UpdateMainFillPosition()
	{
		// Bottom is the value-0 end, above the background centre because the bar fills downward in
		// world space.
		Vector3 bottom = background.transform.position + Vector3.up * (background.size.y/2) - (Vector3.up * (mainFillHeight/2));
		Vector3 top = background.transform.position - Vector3.up * (background.size.y/2) + (Vector3.up * (mainFillHeight/2));
		
		_mainFillTarget = Vector3.Lerp(bottom, top, GetCurrentDecimalValue());
	 	// Eases a third of the remaining distance each call, so the fill lags the value rather
	 	// than snapping.
	 	mainFill.transform.position =  Vector3.Lerp(mainFill.transform.position, _mainFillTarget, lerpSpeed);	
		
		
	}

	
	public Vector3 GetPosition(Transform t, float value) {
		Vector3 fillPos = new Vector3(t.position.x, mainFill.transform.position.y, t.position.z);
		
		// Offset from the bar centre, e.g. value half of max gives 0, the centre.
		float barOffset = background.size.y * (value/maxValue) - background.size.y/2;
		
		return fillPos + new Vector3(0, barOffset, 0);
	}

	public void SetNewValue(float newValueDecimal) {
		// Maps the fraction onto the range from minValue, and does not redraw immediately.
		this._currentValue = minValue + (maxValue - minValue ) * newValueDecimal;
		if (ValueChanged != null) {
			ValueChanged(new SliderHandlerArgs(_currentValue));
		}
	}

	private void CheckIfEditorValuesChanged()
	{
		if (width != _lastWidth)
		{
			_lastWidth = width;
			UpdateWidth();
		}
		
		// Compared against cached copies so a size change rebuilds the geometry only once.
		if (height != _lastHeight)
		{
			_lastHeight = height;
			UpdateHeight();
		}
		
	}
	
	private void UpdateWidth()
	{		
		
		//update our own size
		background.size = new Vector2(_lastWidth, background.size.y);

		//after we resized, check our positions
		float newX = background.transform.localPosition.x;
		// Places the fill at the top edge of the background, slightly in front so it draws over
		// it.
		float newY = background.transform.localPosition.y + background.size.y/2;
		float newZ = background.transform.localPosition.z - 0.05f;

		UpdateMainFillPosition();
		mainFill.transform.localPosition = new Vector3(newX, newY, newZ);

		//after we've updated our sizes, fix our box collider
		if (_collider == null) { _collider = GetComponent < BoxCollider >(); }
		_collider.size = new Vector3( background.size.x + colliderPadding.x, background.size.y + colliderPadding.y, 1);

	}
	
	private void UpdateHeight() {
		mainFill.size = new Vector2(mainFill.size.x, mainFillHeight);

		background.size = new Vector2(background.size.x, _lastHeight);

		bool top = true;
		foreach (Wedge w in indicators)
		{		
			// Indicators alternate above and below the bar, indicatorBuffer beyond each end.
			w.transform.localPosition = new Vector3(w.transform.localPosition.x, ((_lastHeight/2) + indicatorBuffer) * ((top) ? 1 : -1), w.transform.localPosition.z);
			top = !top;
		}
		
		//after we've updated our sizes, fix our box collider
		if (_collider == null) { _collider = GetComponent < BoxCollider >(); }
		// The collider covers the background plus padding so clicks just outside the bar still
		// register.
		_collider.size = new Vector3( background.size.x + colliderPadding.x, background.size.y + colliderPadding.y, 1);
	}
	
	//our user initiated a touch or mouse down
	void OnCursorDown()
	{
		//enable our sliding tag
		_isSliding = true;
	}
	
	void OnCursorUp()
	{
		//disable the slding tag		
		_isSliding = false;
	}
	
	float GetPositionValueBasedOnInput()
	{	
		float calculatedNum = 0;
		Vector3 size = new Vector3(background.size.x, background.size.y, 0);
		
		//minimum screen point (min up looking from 0,0) refers to the largest positive number
		//ie Y screen 0 refers to our max scroll value		
		float minY = Camera.main.WorldToScreenPoint((background.transform.position) - (size/2)).y;
		
		//maximum screen point
		float maxY = Camera.main.WorldToScreenPoint((background.transform.position) + (size/2)).y;
		
		Vector3 inputPoint = _inputPos;

		if (inputPoint.y < minY)
		{
			calculatedNum = maxValue;
		}
		else if (inputPoint.y > maxY)
		{
			calculatedNum = minValue;
		}
		else {
			//first do a simple algebraic re-range
			//note: the domain travels opposite of our range! negative applications are needed!
			float decimalNum = (inputPoint.y - maxY)/ (minY - maxY);

			//now simply convert back into our original range for our output
			calculatedNum = Mathf.Clamp(minValue + (maxValue - minValue) * decimalNum, minValue, maxValue);
		}
			
		return calculatedNum;		
	}
	
	float GetScrollAmount()
	{
		return Input.GetAxis("Mouse ScrollWheel");
	}
	
	bool CheckIfUserInputReset()
	{
		// Only mouse release ends a slide here; a lifted touch relies on OnCursorUp.
		return Input.GetMouseButtonUp(0);
	}
	
	public float GetCurrentDecimalValue() {
		// Fraction of the range, 0 at minValue and 1 at maxValue.
		return (currentValue - minValue)/(maxValue - minValue);
	}

	public float GetOffsetForValue (float value) {
		return (background.size.y * (value/maxValue));
	}
	
	private void ColorChange(int id) {
		SetColor(id);
		OnPaletteChanged(_colors);
	}

	public void SetColor(int colorID) {
		// Only id 0 picks colorOne; every other id picks colorTwo.
		if(colorID == 0) {
			_mainFillColor = _sliderColor = colorOne;
		}else{
			_mainFillColor = _sliderColor = colorTwo;
		}
	}

	/// <summary>
	/// Registers once when the colour manager appears; on every later call it reapplies the player
	/// colour instead.
	/// </summary>
	public void CheckColorManagerRegistration() {
		if (!_registered && ColorManager.instance != null)
		{
			_registered = true;
			ColorManager.instance.Register(this);
		}
		else {
			ColorChange(Settings<ColorSettings>.Instance.playerColorId);
		}
	}

	#region IColorizable implementation

	public void OnPaletteChanged (Palette p)
	{
		
		//store a static copy of our colors
		_colors = p;
		
		// Without a palette the previous colours are kept.
		if (_colors == null) {
			//could get here if we don't have a save file
			return;
		}
		
		_indicatorMaxColor = p.GetColor(_sliderColor);
		
		if (tipFill.gameObject.activeSelf)
		{
			tipFill.color = p.GetColor(tipColor);
		}	
		
		mainFill.color = p.GetColor(_mainFillColor);
		// The background takes the fill colour at bgColorAlpha opacity.
		Color c = new Color(mainFill.color.r, mainFill.color.g, mainFill.color.b, bgColorAlpha);
		background.color = c;
	}

	#endregion
}
