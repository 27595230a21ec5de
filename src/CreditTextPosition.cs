/// <summary>
/// Where a credit text sits on the screen.
/// </summary>
public enum CreditTextPosition
{
	Left,
	Right,
	Center
}
