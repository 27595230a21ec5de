/// <summary>
/// Data of a touch sent to the shield with the TouchStart message. Nothing sends it.
/// </summary>
public class TouchUpdate
{
}
