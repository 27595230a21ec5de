/// <summary>
/// Which kind of component a RainbowFlasher recolours.
/// </summary>
public enum ComponentType
{
	Shape,
	Text
}
