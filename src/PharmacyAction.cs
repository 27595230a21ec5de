/// <summary>
/// What a shop button does for the selected product.
/// </summary>
public enum PharmacyAction
{
	Equip,
	Upgrade,
	Maxed
}
