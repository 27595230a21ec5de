using UnityEngine;

/// <summary>
/// Plain data for drawing one link between two node rects in a single color.
/// </summary>
public class NodeLink
{
	// Node links
	public Rect	start;								// starting point
	public Rect	end;								// ending point
	public Color	color;							// color of links
	
	/// <summary>
	/// Initializes a new instance of the <see cref="NodeLink"/> class.
	/// </summary>
	public NodeLink(Rect start, Rect end, Color color)
	{
		this.start = start;
		this.end = end;
		this.color = color;
	}
}
