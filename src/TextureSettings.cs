using UnityEngine;
using System.Collections.Generic;

public class TextureSettings : Settings<TextureSettings>
{
	[SerializeField] public List<TextureAtlas> atlases;

	/// <summary>
	/// At the very beginning, load all of the texture atlases.
	/// </summary>
	void Start()
	{
		LoadAtlases();
	}

	/// <summary>
	/// Loads all of the atlases in the manager.
	/// </summary>
	public void LoadAtlases()
	{
		// Frames are rebuilt from the meta JSON only in the editor; player builds use the frames
		// list as serialized.
		if (!Application.isEditor) return;

		foreach (TextureAtlas atlas in atlases) { atlas.LoadMeta(); }
	}

	/// <summary>
	/// Gets a particular texture atlas.
	/// </summary>
	/// <returns>The atlas.</returns>
	/// <param name="atlasName">Atlas name.</param>
	public TextureAtlas GetAtlas(string atlasName)
	{
		foreach (TextureAtlas atlas in atlases)
		{
			// First atlas with a matching name wins; null when none matches.
			if (atlas.name == atlasName) return atlas;
		}

		return null;
	}

	/// <summary>
	/// Gets a particular texture atlas frame.
	/// </summary>
	/// <returns>The atlas frame.</returns>
	/// <param name="atlasName">Atlas name.</param>
	/// <param name="frameName">Frame name.</param>
	public TextureAtlasFrame GetFrame(string atlasName, string frameName)
	{
		TextureAtlas atlas = GetAtlas(atlasName);

		if (atlas == null)
		{
			// A missing atlas is logged, but a missing frame returns null without a message.
			Debug.Log("Atlas Null: "+atlasName);
			return null;
		}

		foreach (TextureAtlasFrame frame in atlas.frames)
		{
			if (frame.name == frameName) return frame;
		}
		
		return null;
	}

	// Atlas List
	public string[] GetAtlasList()
	{
		// Names follow list order, so an index here matches GetAtlasID.
		string[] list = new string[ atlases.Count ];
		
		for (int i=0; i<atlases.Count; i++)
		{
			list[i] = atlases[i].name;
		}

		return list;
	}
	
	// Get the index of a TextureAtlas object
	public int GetAtlasID(TextureAtlas atlas)
	{
		return atlases.IndexOf(atlas);
	}

	// Frame List
	public string[] GetFrameList(TextureAtlas atlas)
	{
		List<TextureAtlasFrame> atlasFrames = atlas.frames;
		string[] list = new string[ atlasFrames.Count ];
		
		for (int i=0; i<atlasFrames.Count; i++)
		{
			list[i] = atlasFrames[i].name;
		}
		
		return list;
	}

	// Get index of frame
	public int GetFrameID(TextureAtlas atlas, TextureAtlasFrame frame)
	{
		// A null atlas gives -1, the same result IndexOf gives for an absent frame, which is
		// matched by name.
		if (atlas == null) return -1;

		return atlas.frames.IndexOf(frame);
	}
}
