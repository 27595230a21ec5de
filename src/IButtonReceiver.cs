/// <summary>
/// An object that SimpleButtons report their presses to, by the message OnButtonPressed.
/// </summary>
public interface IButtonReceiver
{
	void OnButtonPressed(SimpleButton button);
}
