/// <summary>
/// Something ColorManager recolours: it gets the shown palette on registering and on every change.
/// </summary>
public interface IColorizable
{
	void OnPaletteChanged(Palette palette);
}
