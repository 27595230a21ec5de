/// <summary>
/// Where a player profile is loaded from and saved to.
/// </summary>
public enum PlayerProfileStorageProvider
{
	Local,
	GameCenter,
	Steam
}
