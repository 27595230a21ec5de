using UnityEngine;

[RequireComponent(typeof(GeometricPrimitive))]
public class AtlasedTexture : GeometricModifier 
{
	[SerializeField] private string _atlasName;
	[SerializeField] private string _frameName;

	public void Start()
	{
		// Applies the stored atlas and frame names once; later changes go through the property
		// setters.
		UpdateUV();
	}

	/// <summary>
	/// Updates the UV.
	/// </summary>
	private void UpdateUV()
	{
		// A missing atlas or frame leaves the primitive's current UVs in place.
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
		// The atlas argument is ignored; the frame is found by name.
		UpdateUV();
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

	/// <summary>
	/// Gets the settings.
	/// </summary>
	/// <value>The settings.</value>
	public TextureSettings settings { get { return Settings<TextureSettings>.Instance; } }

	/// <summary>
	/// Gets a value indicating whether this <see cref="AtlasedTexture"/> modifies UV.
	/// </summary>
	/// <value><c>true</c> if modifies UV; otherwise, <c>false</c>.</value>
	public override bool modifiesUV { get { return true; } }
}
