/// <summary>
/// Kind of shop product; the name is shown as the product's type label.
/// </summary>
public enum ProductType
{
	Product,
	Powerup
}
