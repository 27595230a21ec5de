/// <summary>
/// Kind of powerup. Each name is also the PowerupLogic method that runs it; the first six values
/// follow the prefab order of PowerupManager.powerupPrefabs (ExtraLife = 4).
/// </summary>
public enum PowerupType
{
	Bomb,
	Clear,
	SlowMo,
	Invincibility,
	ExtraLife,
	BigHead,
	TabletSwitch,
	Monochrome,
	Flashbang,
	Gunship
}
