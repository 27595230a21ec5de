/// <summary>
/// Shapes of the level-end spawn patterns.
/// </summary>
public enum PatternType
{
	Circles,
	Hexagon,
	Horseshoe,
	Rainbow,
	SpiralClockwise,
	SpiralCounterClockwise
}
