using UnityEngine;
using Xunit;

public class MenuAndColourTests : GameTest
{
	static void Trigger(string menu, string action)
	{
		Settings<MenuSettings>.Instance.Trigger(Scenes.Pair(menu, action));
		Run(1.5f);
	}

	/// <summary>
	/// The menu graph: an action with a destination opens that menu in the modal, Back returns to the menu it came
	/// from, Close hands control back to the title menu.
	/// </summary>
	[Fact]
	public void MenuActionsOpenPagesBackReturnsAndCloseGivesTheTitleBack()
	{
		StartAtMenu();
		IntakeMenuController title = Object.FindObjectOfType<IntakeMenuController>();

		Trigger("Title", "Menu");
		Assert.True(Settings<GlobalHudSettings>.Instance.hasModal);
		Assert.NotNull(Object.FindObjectOfType<MainMenuModal>());
		Assert.False(title.buttons[0].enabled);

		Trigger("Main", "Settings");
		Assert.NotNull(Object.FindObjectOfType<SettingsModalContent>());
		Assert.Null(Object.FindObjectOfType<MainMenuModal>());

		Trigger("Settings", "Back");
		Assert.NotNull(Object.FindObjectOfType<MainMenuModal>());
		Assert.Null(Object.FindObjectOfType<SettingsModalContent>());

		Trigger("Main", "Close");
		Assert.False(Settings<GlobalHudSettings>.Instance.hasModal);
		Assert.Null(Object.FindObjectOfType<Modal>());
		Assert.True(title.buttons[0].enabled);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Palette changes reach every registered colouriser: greyscale fades the HUD to the white palette, and turning it
	/// off fades back to the level's palette.
	/// </summary>
	[Fact]
	public void GreyscaleFadesColourisersToWhiteAndBackToTheLevelPalette()
	{
		GameManager game = StartAtMenu();
		RunUntil(() => ColorManager.instance.GetPaletteId() != 0, 10f);
		int level = ColorManager.instance.GetPaletteId();
		Assert.NotEqual(0, level);
		QuadColorChanger changer = null;
		foreach (QuadColorChanger c in Object.FindObjectsOfType<QuadColorChanger>())
		{
			if (c.useStaticColor) changer = c;
		}
		Assert.NotNull(changer);
		GeometricPrimitive shape = changer.GetComponent<GeometricPrimitive>();
		Color levelColor = ColorManager.instance.levels[level].GetColor(changer.staticColor);

		game.guiManager.TurnGreyscaleOn();
		Run(0.3f);
		Assert.Equal(0, ColorManager.instance.GetPaletteId());
		Color white = ColorManager.instance.levels[0].GetColor(changer.staticColor);
		Assert.Equal(white.r, shape.color.r, 3);
		Assert.Equal(white.b, shape.color.b, 3);

		game.guiManager.TurnGreyscaleOff();
		Run(0.3f);
		Assert.Equal(level, ColorManager.instance.GetPaletteId());
		Assert.Equal(levelColor.r, shape.color.r, 3);
		Assert.Equal(levelColor.g, shape.color.g, 3);
		Assert.Equal(levelColor.b, shape.color.b, 3);
	}

	/// <summary>
	/// Sounds by name: a known name plays its clip, an unknown one still answers with a silent sound (callers chain
	/// on it), and a limited sound does not start again while the first one is within its limit.
	/// </summary>
	[Fact]
	public void SoundsPlayByNameUnknownOnesAreSilentAndLimitedOnesDoNotRepeat()
	{
		StartAtMenu();
		SfxSettings sfx = Settings<SfxSettings>.Instance;

		Sfx known = sfx.PlaySound("LevelUp");
		Assert.True(known.audio.isPlaying);
		Assert.Equal("LevelUp", known.audio.clip.name);

		Sfx unknown = sfx.PlaySound("NoSuchSound").RespectTimeScale().Priority(1);
		Assert.False(unknown.audio.isPlaying);

		Sfx first = sfx.PlaySoundLimited("ModalEnterCharacter", Vector3.zero, true);
		Sfx second = sfx.PlaySoundLimited("ModalEnterCharacter", Vector3.zero, true);
		Assert.True(first.audio.isPlaying);
		Assert.False(second.audio.isPlaying);
	}
}
