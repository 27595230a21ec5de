/// <summary>
/// Which player colour the gunship fires.
/// </summary>
public enum GunshipColorMode
{
	Primary,
	Secondary
}
