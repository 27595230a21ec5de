/// <summary>
/// What the player's absorber touched.
/// </summary>
public enum HitType
{
	Pill,
	Tablet,
	Powerup,
	AntiPowerup,
	CreditBubble
}
