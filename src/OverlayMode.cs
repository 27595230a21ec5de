/// <summary>
/// What the HUD overlay shows.
/// </summary>
public enum OverlayMode
{
	None,
	Full,
	Menu,
	Modal
}
