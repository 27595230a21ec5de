/// <summary>
/// Kind of configuration a ProductSlot holds; no value is named by the code yet.
/// </summary>
public enum CONFIG_TYPE
{
}
