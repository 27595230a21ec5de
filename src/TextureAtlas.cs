using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A texture atlas resembles a collection of other textures and offsets.
/// </summary>
[System.Serializable]
public class TextureAtlas : IEquatable<TextureAtlas>
{
	[SerializeField] public TextAsset				meta;			// The meta data for the texture atlas
	[SerializeField] public string					name;			// The name of the atlas
	[SerializeField] public Texture					texture;		// The actual texture
	[SerializeField] public Material				material;		// The material associated with the texture
	[SerializeField] public Vector2					size;			// Width and height of the atlas
	[SerializeField] public List<TextureAtlasFrame>	frames = new List<TextureAtlasFrame>();	// List of all frames
	
	public TextureAtlas() {}

	/// <summary>
	/// Removes all frames from the atlas.
	/// </summary>
	public void ClearFrames()
	{
		frames.Clear();
	}

	/// <summary>
	/// Adds a frame object to the atlas.
	/// </summary>
	/// <param name="frame">Frame.</param>
	public void AddFrame(TextureAtlasFrame frame)
	{
		// Contains uses the frame's Equals, so a second frame with the same name is ignored.
		if (!frames.Contains(frame)) frames.Add(frame);
	}

	/// <summary>
	/// Gets a frame based on it's name.
	/// </summary>
	/// <returns>The frame.</returns>
	/// <param name="name">Name.</param>
	public TextureAtlasFrame GetFrame(string name)
	{
		// Returns the first frame with this name, or null when none has it.
		TextureAtlasFrame frame = null;
		
		foreach (TextureAtlasFrame f in frames)
		{
			if (f.name == name)
			{
				frame = f;
				break;
			}
		}

		return frame;
	}
	
	/// <summary> 
	/// Process the TextAsset meta file for all of the frame information.
	/// </summary>
	public void LoadMeta()
	{
		if (meta == null) return;

		// Frames are rebuilt from scratch, so ones removed from the JSON do not remain.
		ClearFrames();

		// Throws if the meta text is not a JSON object holding "meta" and "frames" entries.
		Hashtable data = MiniJSON.jsonDecode(meta.text) as Hashtable;

		Hashtable metaData = data["meta"] as Hashtable;

		// The atlas name is replaced with the image name from the meta, so lookups by name must
		// use that value.
		name = metaData["image"].ToString();
		Hashtable size = metaData["size"] as Hashtable;
		// Size must be set before frames are built, since each frame copies it for its UV math.
		SetSize( float.Parse(size["w"].ToString()), float.Parse(size["h"].ToString()) );
		Hashtable framesCollection = data["frames"] as Hashtable;
		
		foreach (string dataKey in framesCollection.Keys) 
		{
			// Frame order follows the Hashtable's key order, not the order in the file.
			TextureAtlasFrame frame = new TextureAtlasFrame(dataKey, framesCollection[dataKey] as Hashtable, this.size);

			AddFrame(frame);
		}
	}
	
	/// <summary>
	/// Method to set the size of the atlas
	/// </summary>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	public void SetSize(float width, float height)
	{
		this.size = new Vector2(width, height);
	}
	
	/// <summary>
	/// Implementes the Equatable method.
	/// </summary>
	/// <param name="other">Other.</param>
	public bool Equals(TextureAtlas other)
	{
		if (other == null) return false;

		// Atlases match by their meta and texture references, not by name.
		if (this.meta == other.meta && this.texture == other.texture) return true;

		return false;
	}

	/// <summary>
	/// Print name
	/// </summary>
	public override string ToString()
	{
		return this.name;
	}
}
