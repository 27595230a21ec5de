using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class AchievementTests : GameTest
{
	/// <summary>
	/// Job: achievements earned by play. A game started from the title plays by mouse and fire button; popping
	/// pills earns a time-window achievement (3 pills within 2 s), a game condition (a combo of 10) and a count
	/// (20 pills). Each shows its pop-up in turn, one at a time; the pause menu lists them first with their check
	/// marks; and a new start of the program finds them earned.
	/// </summary>
	[Fact]
	public void PlayEarnsATimeWindowAComboAndACountShownOneByOneListedOnPauseAndSaved()
	{
		GameManager game = StartAtMenu();
		PlayerProfile profile = ProfileManager.GetCurrentProfile();
		profile.showTutorial = false;
		Object.FindObjectOfType<IntakeMenuController>().StartGame();

		List<string> shown = new List<string>();
		Assert.True(Play(game, () => shown.Count == 3, 30f, shown));
		Assert.Equal(new[] { "Quick Draw", "Combo Artist", "Pill Popper" }, shown);
		Assert.Equal(3, profile.GetEarnedAchievementCount());

		Engine.PressKey(KeyCode.Escape);
		Run(1.5f);
		NewAchievementSection section = Object.FindObjectOfType<NewAchievementSection>();
		Assert.NotNull(section);
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(profile.recentAchievements[i].achievement.description, section.items[i].descriptionText.text);
			Assert.True(section.items[i].checkMarkRenderer.enabled);
		}
		Assert.Empty(Engine.errors);

		Restart();
		StartAtMenu();
		profile = ProfileManager.GetCurrentProfile();
		Assert.Equal(3, profile.GetEarnedAchievementCount());
		foreach (string title in shown)
		{
			Assert.True(profile.CheckIfAchievementEarned(Settings<AchievementSettings>.Instance.GetAchievementByName(title)));
		}
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the achievements dialog and the main menu's tag. After a start-level choice earns one achievement and a
	/// run's MG pay part of another, the main menu tags "1 Earned!", and the dialog shows "1/9", the earned row
	/// with its check and NEW tag, the partial one with its wedge growing to a quarter and its count going up to
	/// 2,500 of 10000, the locked ones greyed; rows past the window are hidden until the scrollbar is dragged down.
	/// </summary>
	[Fact]
	public void DialogListsEarnedNewPartialAndLockedRowsAndTheMenuTagsTheNewOnes()
	{
		StartAtMenu();
		PlayerProfile profile = ProfileManager.GetCurrentProfile();
		Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.SetStartingCheckpoint);
		profile.AddToBalance(2500);
		Run(3.5f);

		Trigger("Title", "Menu");
		Run(1f);
		MainMenuModal menu = Object.FindObjectOfType<MainMenuModal>();
		Assert.Equal("1 Earned!", menu.achievementInfoTag.text.text);

		Trigger("Main", "Achievements");
		AchievementModalContent dialog = Object.FindObjectOfType<AchievementModalContent>();
		Assert.Equal("1/9", dialog.achievementProgressText.text);
		Assert.Equal(9, dialog.achievementList.list.Count);

		AchievementListItem earned = Row(dialog, "Head Start");
		Assert.True(earned.checkmark.renderer.enabled);
		Assert.True(earned.newTag.activeSelf);
		Assert.False(earned.progressSection.activeSelf);

		AchievementListItem partial = Row(dialog, "Earner");
		Assert.False(partial.checkmark.renderer.enabled);
		Assert.True(partial.progressSection.activeSelf);
		Assert.False(partial.newTag.activeSelf);
		Assert.Equal("10000", partial.bottomProgressText.text);
		Run(1.5f);
		Assert.Equal("2,500", partial.topProgressText.text);
		Assert.Equal(90f, partial.progressWedge.toAngle, 3);

		AchievementListItem locked = Row(dialog, "Double Digits");
		Assert.False(locked.checkmark.renderer.enabled);
		Assert.False(locked.progressSection.activeSelf);
		Assert.Equal(locked.deactivatedColor.r, locked.achievementNameText.color.r, 3);

		AchievementListItem first = (AchievementListItem)dialog.achievementList.list[0];
		AchievementListItem last = (AchievementListItem)dialog.achievementList.list[8];
		Assert.Equal(0f, last.achievementNameText.color.a, 3);
		Assert.Equal(1f, first.achievementNameText.color.a, 3);

		LockedCursorMover cursor = Settings<GlobalHudSettings>.Instance.cursorSettings.cursor;
		MoveCursor(cursor, dialog.scrollbar.transform.position);
		Engine.SetMouseButton(0, true);
		Engine.Step(Program.FrameTime);
		MoveCursor(cursor, dialog.scrollbar.transform.position + Vector3.down * 20f);
		Engine.SetMouseButton(0, false);
		Run(0.5f);
		Assert.Equal(1f, last.achievementNameText.color.a, 3);
		Assert.Equal(0f, first.achievementNameText.color.a, 3);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the dialog's progress wedge. Its texture spans the tile from the wedge's first edge to its last, the
	/// inner and outer rims alike.
	/// </summary>
	[Fact]
	public void ProgressWedgeSpansItsTextureTile()
	{
		StartAtMenu();
		ProfileManager.GetCurrentProfile().AddToBalance(2500);
		Trigger("Title", "Menu");
		Trigger("Main", "Achievements");
		Run(1.5f);
		Wedge wedge = Row(Object.FindObjectOfType<AchievementModalContent>(), "Earner").progressWedge;
		Vector2[] uv = wedge.GetComponent<MeshFilter>().sharedMesh.uv;
		for (int i = 0; i < uv.Length; i += 2)
		{
			Assert.Equal(uv[i].x, uv[i + 1].x, 4);
		}
		Assert.Equal(wedge.uvOffset.x, uv[0].x, 4);
		Assert.Equal(wedge.uvOffset.x + wedge.uvTiling.x, uv[uv.Length - 1].x, 4);
	}

	/// <summary>
	/// Job: the pause menu's achievements to aim for. With none new in this game, each showing of the section picks
	/// three different achievements; one earned before carries its check mark, one partly done does not.
	/// </summary>
	[Fact]
	public void PauseMenuOffersAchievementsToAimForCheckedOnlyWhenEarned()
	{
		GameManager game = StartAtMenu();
		PlayerProfile profile = ProfileManager.GetCurrentProfile();
		profile.showTutorial = false;
		Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.SetStartingCheckpoint);
		profile.AddToBalance(2500);
		Object.FindObjectOfType<IntakeMenuController>().StartGame();
		Assert.True(RunUntil(() => game.CheckIfPlayerInputAllowed() && !Settings<GlobalHudSettings>.Instance.CheckIfTransitioning(), 10f));
		Engine.PressKey(KeyCode.Escape);
		Run(1.5f);

		NewAchievementSection section = Object.FindObjectOfType<NewAchievementSection>();
		string earned = Settings<AchievementSettings>.Instance.GetAchievementByName("Head Start").description;
		string partial = Settings<AchievementSettings>.Instance.GetAchievementByName("Earner").description;
		bool sawEarned = false;
		bool sawPartial = false;
		for (int i = 0; i < 100 && !(sawEarned && sawPartial); i++)
		{
			section.gameObject.SetActive(false);
			section.gameObject.SetActive(true);
			List<string> descriptions = new List<string>();
			foreach (NewAchievementListItem item in section.items)
			{
				Assert.DoesNotContain(item.descriptionText.text, descriptions);
				descriptions.Add(item.descriptionText.text);
				Assert.Equal(item.descriptionText.text == earned, item.checkMarkRenderer.enabled);
				sawEarned |= item.descriptionText.text == earned;
				sawPartial |= item.descriptionText.text == partial;
			}
		}
		Assert.True(sawEarned && sawPartial);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// The dispatch rules: each achievement keeps its own counters even when two share a listener; the time window
	/// restarts after a gap; an int, a float and a string parameter each reach their listener (a product other
	/// than the named one does not count); a progress rule earns from inside its listener; and an earned
	/// achievement is not earned or shown again when its event repeats.
	/// </summary>
	[Fact]
	public void ListenersKeepTheirOwnStateWindowsRestartParametersReachThemAndEarningHappensOnce()
	{
		Engine.LoadScene("Menu");
		Run(0.5f);
		AchievementSettings settings = Settings<AchievementSettings>.Instance;
		PlayerProfile profile = ProfileManager.GetCurrentProfile();
		Achievement popper = settings.GetAchievementByName("Pill Popper");
		Achievement pair = AddAchievement("achievement-pill-pair", "Pill Pair", "AchKillTotalNumberOfPills", 2);

		Fire(AchEventType.KillPill, 2);
		Assert.True(profile.CheckIfAchievementEarned(pair));
		Assert.False(profile.CheckIfAchievementEarned(popper));
		Fire(AchEventType.KillPill, 17);
		Assert.False(profile.CheckIfAchievementEarned(popper));
		Fire(AchEventType.KillPill, 1);
		Assert.True(profile.CheckIfAchievementEarned(popper));

		Achievement quickDraw = settings.GetAchievementByName("Quick Draw");
		Fire(AchEventType.PlayerPillKill, 2);
		Run(2.5f);
		Fire(AchEventType.PlayerPillKill, 2);
		Assert.False(profile.CheckIfAchievementEarned(quickDraw));
		Fire(AchEventType.PlayerPillKill, 1);
		Assert.True(profile.CheckIfAchievementEarned(quickDraw));

		Achievement earner = settings.GetAchievementByName("Earner");
		Achievement shopper = settings.GetAchievementByName("Shopper");
		Achievement fullLives = settings.GetAchievementByName("Full House");
		profile.AddToBalance(30000);
		Assert.True(profile.CheckIfAchievementEarned(earner));
		Assert.False(profile.CheckIfAchievementEarned(shopper));
		MaxOut(profile, "Colors");
		Assert.True(profile.CheckIfAchievementEarned(shopper));
		Assert.False(profile.CheckIfAchievementEarned(fullLives));
		MaxOut(profile, "Lives");
		Assert.True(profile.CheckIfAchievementEarned(fullLives));

		Fire(AchEventType.KillPill, 3);
		Fire(AchEventType.PlayerPillKill, 3);
		profile.AddToBalance(100);
		List<string> recent = new List<string>();
		foreach (AchievementInfo info in profile.recentAchievements)
		{
			Assert.DoesNotContain(info.guid, recent);
			recent.Add(info.guid);
		}
		Assert.Equal(6, recent.Count);
		Assert.Equal(6, profile.GetEarnedAchievementCount());
		Assert.Empty(Engine.errors);
	}

	static void Fire(AchEventType type, int times)
	{
		for (int i = 0; i < times; i++)
		{
			Settings<AchievementSettings>.Instance.AchievementEvent(type);
			Run(0.1f);
		}
	}

	/// <summary>
	/// Buys a product and every upgrade of it, as the pharmacy's buttons do.
	/// </summary>
	static void MaxOut(PlayerProfile profile, string name)
	{
		Product product = Settings<ProductSettings>.Instance.GetProductByName(name);
		profile.PurchaseProduct(product);
		while (profile.PurchaseProductUpgrade(product))
		{
		}
		Assert.True(profile.GetProductInfo(product).isFullyUpgraded);
	}

	static AchievementListItem Row(AchievementModalContent dialog, string title)
	{
		foreach (ScrollableListItem item in dialog.achievementList.list)
		{
			AchievementListItem row = (AchievementListItem)item;
			if (row.achievement.title == title) return row;
		}
		return null;
	}

	static void Trigger(string menu, string action)
	{
		Settings<MenuSettings>.Instance.Trigger(Scenes.Pair(menu, action));
		Run(1.5f);
	}

	/// <summary>
	/// Notes the title of each new pop-up; fails if two are up at once.
	/// </summary>
	static void Watch(List<string> shown)
	{
		AchievementUnlocked[] popups = Object.FindObjectsOfType<AchievementUnlocked>();
		Assert.True(popups.Length <= 1);
		if (popups.Length == 1 && (shown.Count == 0 || shown[shown.Count - 1] != popups[0].titleText.text))
		{
			shown.Add(popups[0].titleText.text);
		}
	}

	/// <summary>
	/// Plays as a player would: moves the mouse onto the lowest pill of the player's colour and fires, or switches
	/// colour when only the other colour is in reach; notes the pop-ups on the way.
	/// </summary>
	static bool Play(GameManager game, Func<bool> until, float seconds, List<string> shown)
	{
		Player player = Object.FindObjectOfType<Player>();
		float end = Time.time + seconds;
		while (Time.time < end)
		{
			Watch(shown);
			if (until()) return true;
			if (!game.CheckIfPlayerInputAllowed())
			{
				Engine.Step(Program.FrameTime);
			}
			else if (Target(player.colorId) != null)
			{
				Shoot(Target(player.colorId));
			}
			else if (Target(1 - player.colorId) != null)
			{
				Engine.PressButton("Color Change");
				Engine.Step(Program.FrameTime);
			}
			else
			{
				Engine.Step(Program.FrameTime);
			}
		}
		return until();
	}

	static Enemy Target(int colorId)
	{
		Enemy best = null;
		foreach (Enemy e in Object.FindObjectsOfType<Enemy>())
		{
			Vector3 p = e.transform.position;
			if (e.colorId != colorId || e.isTablet || !e.collider.enabled || Mathf.Abs(p.x) > 45f || Mathf.Abs(p.y) > 25f) continue;
			if (best == null || p.y < best.transform.position.y) best = e;
		}
		return best;
	}

	static void Shoot(Enemy target)
	{
		MoveCursor(Object.FindObjectOfType<LockedCursorMover>(), target.transform.position);
		Engine.PressButton("Fire");
		Engine.Step(Program.FrameTime);
	}

	/// <summary>
	/// Moves the mouse for one frame by as much as takes the cursor to the point.
	/// </summary>
	static void MoveCursor(LockedCursorMover cursor, Vector3 to)
	{
		float scale = Settings<InputSettings>.Instance.mouseSensitivityScale * ProfileManager.GetCurrentProfile().mouseSensitivity;
		Vector3 move = to - cursor.transform.position;
		Engine.SetAxis("Mouse X", move.x / scale);
		Engine.SetAxis("Mouse Y", move.y / scale);
		Engine.Step(Program.FrameTime);
		Engine.SetAxis("Mouse X", 0f);
		Engine.SetAxis("Mouse Y", 0f);
	}
}
