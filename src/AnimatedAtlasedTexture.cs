using UnityEngine;

[RequireComponent(typeof(GeometricPrimitive))]
public class AnimatedAtlasedTexture : GeometricModifier 
{
	[SerializeField] private TextureAtlasFrame _currentFrame;
	[SerializeField] private string _atlasName;
	[SerializeField] private string _frameName;
	[SerializeField] private TextureAtlasFrame[] _animatedFrames;
	[SerializeField] private bool _isLoopy;
	[SerializeField] private bool _liveUpdate;
	[SerializeField] private int _currentAnimationFrame;

	public void Start()
	{
		// Start needs a non-empty animatedFrames with _currentAnimationFrame inside its range, or
		// this index throws.
		currentFrame = animatedFrames[_currentAnimationFrame];
	}

	public void Update()
	{
		if (_isLoopy && animatedFrames.Length > 0)
		{
			// Advances one frame per Update call and wraps after the last, e.g. with 3 frames: 0,
			// 1, 2, 0.
			_currentAnimationFrame = (_currentAnimationFrame < animatedFrames.Length-1) ? _currentAnimationFrame+1 : 0;

			currentFrame = animatedFrames[_currentAnimationFrame];
		}
		else if (_liveUpdate)
		{
			// When not looping, an index set from outside through currentAnimationFrame is pulled
			// back into range before it is shown.
			_currentAnimationFrame = Mathf.Clamp(_currentAnimationFrame, 0, animatedFrames.Length-1);

			currentFrame = animatedFrames[_currentAnimationFrame];
		}
	}

	/// <summary>
	/// Updates the UV.
	/// </summary>
	private void UpdateUV()
	{
		// Looks the frame up by name on every call; a missing atlas or frame leaves the current
		// UVs unchanged.
		TextureAtlasFrame frame = settings.GetFrame(atlasName, frameName);
		
		if (frame != null)
		{
			primitive.uvTiling = frame.uvTiling;
			primitive.uvOffset = frame.uvOffset;
		}
	}

	/// <summary>
	/// Forces a UV update from the atlas.
	/// </summary>
	public void ForceAtlasUpdate(TextureAtlas atlas)
	{
		// The atlas argument is not used; the frame is resolved again by name through the
		// settings.
		UpdateUV();
	}

	/// <summary>
	/// Fasts the update UV.
	/// </summary>
	private void FastUpdateUV(TextureAtlasFrame newFrame)
	{
		// Applies a frame already in hand, so the animation skips the name lookup that UpdateUV
		// does.
		if (newFrame != null)
		{
			primitive.uvTiling = newFrame.uvTiling;
			primitive.uvOffset = newFrame.uvOffset;
		}
	}

	// Local Frame Methods and Fields
	public TextureAtlasFrame currentFrame
	{
		get { return _currentFrame; }
		set 
		{
			_currentFrame = value;
			
			// Assigning a frame moves the UVs at once, so animation code only has to set this
			// property.
			FastUpdateUV(_currentFrame);
		}
	}

	public int currentAnimationFrame
	{
		get { return _currentAnimationFrame; }
		set { _currentAnimationFrame = value; }
	}

	public bool isLoopy
	{
		get { return _isLoopy; }
		set { _isLoopy = value; }
	}

	// Atlas/Frame Methods and Fields
	public string atlasName
	{
		get { return _atlasName; }
		set 
		{ 
			_atlasName = value;
			
			UpdateUV();
		}
	}
	
	public string frameName
	{
		get { return _frameName; }
		set 
		{
			_frameName = value;
			
			UpdateUV();
		}
	}

	public TextureAtlasFrame[] animatedFrames
	{
		get { return _animatedFrames; }
		set { _animatedFrames = value; }
	}

	/// <summary>
	/// Gets the settings.
	/// </summary>
	/// <value>The settings.</value>
	public TextureSettings settings { get { return Settings<TextureSettings>.Instance; } }

	/// <summary>
	/// Gets a value indicating whether this <see cref="AnimatedAtlasedTexture"/> modifies UV.
	/// </summary>
	/// <value><c>true</c> if modifies UV; otherwise, <c>false</c>.</value>
	public override bool modifiesUV { get { return true; } }
}
