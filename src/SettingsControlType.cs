/// <summary>
/// Kind of value a settings control or a GenericVariable holds.
/// </summary>
public enum SettingsControlType
{
	Int,
	Float,
	String
}
