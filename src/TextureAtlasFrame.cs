using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// An object which contains all of the information about the placement of the atlas within the main texture.
/// </summary>
[System.Serializable]
public class TextureAtlasFrame : IEquatable<TextureAtlasFrame>
{
	[SerializeField] public string			name;
	[SerializeField] public Rect			rect;
	[SerializeField] public bool			rotated;
	[SerializeField] public bool			trimmed;
	[SerializeField] public Rect			spriteSourceSize;
	[SerializeField] public Vector2			sourceSize;

	/// <summary>
	/// Sheet size used for UV math. E.g. rect (64,32,64,32) in a 256x256 sheet gives tiling
	/// (0.25,0.125) and offset (0.25, 1-64/256 = 0.75), since rect y counts from the top.
	/// </summary>
	[SerializeField] public Vector2			atlasSize;

	/// <summary>
	/// Construct with a name and Hashtable (from the meta TextAsset of the atlas).
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="data">Data.</param>
	public TextureAtlasFrame(string name, Hashtable data, Vector2 atlasSize)
	{
		// All of these keys must be present; a missing key or a value float.Parse rejects throws.
		Hashtable frame = data["frame"] as Hashtable;
		Hashtable spriteSourceSize = data["spriteSourceSize"] as Hashtable;
		Hashtable sourceSize = data["sourceSize"] as Hashtable;

		this.name = name;
		this.atlasSize = atlasSize;
		// Values are turned into text and parsed with the current culture, so the decimal
		// separator must match it.
		rect = new Rect( float.Parse(frame["x"].ToString()), float.Parse(frame["y"].ToString()),
		                 float.Parse(frame["w"].ToString()), float.Parse(frame["h"].ToString()));
		// These must decode as JSON booleans, or the unboxing cast throws.
		rotated = (bool) data["rotated"];
		trimmed = (bool) data["trimmed"];
		this.spriteSourceSize = new Rect( float.Parse(spriteSourceSize["x"].ToString()), float.Parse(spriteSourceSize["y"].ToString()),
		                             float.Parse(spriteSourceSize["w"].ToString()), float.Parse(spriteSourceSize["h"].ToString()));
		this.sourceSize = new Vector2( float.Parse(sourceSize["w"].ToString()), float.Parse(sourceSize["h"].ToString()));
	}

	/// <summary>
	/// Gets the UV tiling for a particular frame.
	/// </summary>
	/// <value>The UV tiling.</value>
	public Vector2 uvTiling { get { return new Vector2(rect.width/atlasSize.x, rect.height/atlasSize.y); } }

	/// <summary>
	/// Gets the UV offset for a particular frame.
	/// </summary>
	/// <value>The UV offset.</value>
	public Vector2 uvOffset { get { return new Vector2(rect.x/atlasSize.x, 1.0f - ((rect.y+rect.height)/atlasSize.y)); } }

	/// <summary>
	/// Implementes the Equatable method.
	/// </summary>
	/// <param name="other">Other.</param>
	public bool Equals(TextureAtlasFrame other)
	{
		if (other == null) return false;

		// Frames are equal by name alone, so AddFrame and IndexOf treat same-named frames as one.
		if (this.name == other.name) return true;

		return false;
	}

	/// <summary>
	/// Returns a <see cref="System.String"/> that represents the current <see cref="TextureAtlasFrame"/>.
	/// </summary>
	/// <returns>A <see cref="System.String"/> that represents the current <see cref="TextureAtlasFrame"/>.</returns>
	public override string ToString()
	{
		return this.name;
	}
}
