using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
	/// <summary>
	/// Job: buying in the pharmacy. The menu's tag counts what the balance can buy; the shop counts the balance
	/// up from the last visit, marks an affordable product new, and its BUY spends the cost, adds the product at
	/// level 0 (here more palettes), updates the panel, rows and tags, and saves the profile. Rows show the icon and
	/// the type badge.
	/// </summary>
	[Fact]
	public void BuyingAProductSpendsTheBalanceAndSavesIt()
	{
		StartAtMenu();
		Profile.AddToBalance(1000);
		Click(Shown("MenuButton"));
		Run(1f);
		MainMenuModal main = Object.FindObjectOfType<MainMenuModal>();
		Assert.Equal("5 new!", main.pharmacyInfoTag.text.text);

		Click(Shown("PharmacyButton"));
		Run(2f);
		PharmacyModalContent shop = Object.FindObjectOfType<PharmacyModalContent>();
		int counting = int.Parse(shop.vitaminBalanceTextMesh.text.Replace(",", ""));
		Assert.InRange(counting, 1, 999);
		Run(1.5f);
		Assert.Equal("1,000", shop.vitaminBalanceTextMesh.text);
		Assert.Equal("Colors", shop.productNameTextMesh.text);
		Assert.Equal("Product", shop.productTypeTextMesh.text);
		Assert.True(Row(shop, "Colors").newTag.renderer.enabled);
		Assert.Same(Product("Colors").icon, Row(shop, "Colors").icons.GetComponentInChildren<Renderer>().material.mainTexture);
		Assert.Same(Settings<ProductSettings>.Instance.GetBadgeByType(ProductType.Product), Row(shop, "Colors").badges.GetComponentInChildren<Renderer>().material.mainTexture);
		Assert.Equal("1,000 MG", Option(shop, ProductOption.OptionType.Purchase).priceTextMesh.text);
		Assert.Equal(2, Profile.GetUnlockedPaletteCount());

		Press("B U Y");
		Run(2.5f);
		Assert.Equal(0, Profile.balance);
		Assert.Equal("0", shop.vitaminBalanceTextMesh.text);
		ProductInfo colors = Profile.GetProductInfo(Product("Colors"));
		Assert.Equal(0, colors.currentUpgradeLevel);
		Assert.Equal(4, Profile.GetUnlockedPaletteCount());
		Assert.True(Option(shop, ProductOption.OptionType.Upgrade).display.activeSelf);
		Assert.True(Option(shop, ProductOption.OptionType.Upgrade).unpurchasableDisplay.activeSelf);
		Assert.False(Option(shop, ProductOption.OptionType.Purchase).display.activeSelf);
		Assert.Equal(2, shop.upgradeBar.segments.Count(s => s.renderer.enabled));
		Assert.Equal("More colour palettes for the\nlevels. Upgrade 1.", shop.productDescriptionTextMesh.text);
		Assert.False(Row(shop, "Colors").newTag.renderer.enabled);
		Assert.False(shop.newProductsInfoTag.tagQuad.renderer.enabled);

		Click(Shown("BackButton"));
		Run(1.5f);
		Assert.False(Object.FindObjectOfType<MainMenuModal>().pharmacyInfoTag.tagQuad.renderer.enabled);
		PlayerProfile saved = ProfileManager.LoadProfile(PlayerProfileStorageProvider.Local, Profile.id);
		Assert.Equal(0, saved.balance);
		Assert.Equal(0, saved.lastStoreBalance);
		Assert.NotNull(saved.GetProductInfo(Product("Colors")));
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: upgrading in the pharmacy. Each UPGRADE spends the next upgrade's cost and fills a segment of the bar;
	/// at the top the product shows MAXED and its final description, and more music tracks are open.
	/// </summary>
	[Fact]
	public void UpgradingToTheMaximumShowsMaxed()
	{
		StartAtMenu();
		Profile.AddToBalance(5000);
		PharmacyModalContent shop = OpenShop();
		Select("Music");
		Press("B U Y");
		Run(0.2f);
		Assert.Equal(4500, Profile.balance);
		Assert.Equal(2, Profile.GetAvailableTrackCount());
		Press("U P G R A D E");
		Run(0.2f);
		Assert.Equal(3000, Profile.balance);
		Assert.Equal(1, shop.upgradeBar.segments.Count(s => s.color == shop.upgradeBar.filledColor));
		Press("U P G R A D E");
		Run(0.2f);
		Assert.Equal(0, Profile.balance);
		Assert.Equal(4, Profile.GetAvailableTrackCount());
		Assert.True(Profile.CheckIfAllTracksPurchased());
		Assert.Equal(2, shop.upgradeBar.segments.Count(s => s.renderer.enabled));
		Assert.Equal(2, shop.upgradeBar.segments.Count(s => s.color == shop.upgradeBar.filledColor));
		Assert.True(Option(shop, ProductOption.OptionType.Maxed).display.activeSelf);
		Assert.False(Option(shop, ProductOption.OptionType.Upgrade).display.activeSelf);
		Assert.Equal("More music tracks to start\nwith. Fully upgraded.", shop.productDescriptionTextMesh.text);

		Press("M A X E D");
		Assert.True(Playing("AchCheer"));
		Assert.Equal(0, Profile.balance);
		Assert.Equal(2, ProfileManager.LoadProfile(PlayerProfileStorageProvider.Local, Profile.id).GetProductInfo(Product("Music")).currentUpgradeLevel);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: equipping in the pharmacy. An owned powerup (the free Bomb starts equipped) is unequipped and equipped
	/// again with its button, sound and row mark, and the choice is saved.
	/// </summary>
	[Fact]
	public void EquipAndUnequipAPowerup()
	{
		StartAtMenu();
		PharmacyModalContent shop = OpenShop();
		Select("Bomb");
		ProductOption equip = Option(shop, ProductOption.OptionType.Equip);
		Assert.Equal("Powerup", shop.productTypeTextMesh.text);
		Assert.Equal("U N E Q U I P", equip.actionTextMesh.text);
		Assert.True(Row(shop, "Bomb").iconEquipped.renderer.enabled);

		Press("U N E Q U I P");
		Assert.True(Playing("ModalUnequip"));
		Run(0.2f);
		Assert.Empty(Profile.GetEquippedPowerups());
		Assert.Equal("E Q U I P", equip.actionTextMesh.text);
		Assert.False(Row(shop, "Bomb").iconEquipped.renderer.enabled);
		Assert.Empty(ProfileManager.LoadProfile(PlayerProfileStorageProvider.Local, Profile.id).GetEquippedPowerups());

		Press("E Q U I P");
		Assert.True(Playing("ModalEquip"));
		Run(0.2f);
		Assert.Equal("Bomb", Profile.GetEquippedPowerups().Single().product.name);
		Assert.Equal("U N E Q U I P", equip.actionTextMesh.text);
		Assert.True(Row(shop, "Bomb").iconEquipped.renderer.enabled);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the pharmacy refuses what the balance does not cover: a purchase one MG short and an upgrade beyond
	/// the balance change nothing and show "not enough".
	/// </summary>
	[Fact]
	public void ShortBalanceIsRefused()
	{
		StartAtMenu();
		Profile.AddToBalance(999);
		PharmacyModalContent shop = OpenShop();
		Assert.True(Option(shop, ProductOption.OptionType.Purchase).unpurchasableDisplay.activeSelf);
		Press("B U Y");
		Run(0.2f);
		Assert.Equal(999, Profile.balance);
		Assert.Null(Profile.GetProductInfo(Product("Colors")));
		Assert.Equal("B U Y", Option(shop, ProductOption.OptionType.Purchase).actionTextMesh.text);
		Assert.True(Option(shop, ProductOption.OptionType.Purchase).display.activeSelf);

		Select("Music");
		Press("B U Y");
		Run(0.2f);
		Assert.Equal(499, Profile.balance);
		Assert.True(Option(shop, ProductOption.OptionType.Upgrade).unpurchasableDisplay.activeSelf);
		Press("U P G R A D E");
		Run(0.2f);
		Assert.Equal(499, Profile.balance);
		Assert.Equal(0, Profile.GetProductInfo(Product("Music")).currentUpgradeLevel);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the shop's balance tally. It counts up from the balance of the last visit with its tally sound, which
	/// stops when the shop is left during the count; the next visit counts from there.
	/// </summary>
	[Fact]
	public void BalanceCountsUpFromTheLastVisit()
	{
		StartAtMenu();
		Profile.AddToBalance(1000);
		PharmacyModalContent shop = OpenShop();
		Assert.True(Playing("LevelStat"));
		Click(Shown("BackButton"));
		Run(2.5f);
		Assert.False(Playing("LevelStat"));
		Assert.Equal(1000, Profile.lastStoreBalance);

		Profile.AddToBalance(500);
		Click(Shown("PharmacyButton"));
		Run(1f);
		shop = Object.FindObjectOfType<PharmacyModalContent>();
		Assert.InRange(int.Parse(shop.vitaminBalanceTextMesh.text.Replace(",", "")), 1001, 1499);
		Run(2f);
		Assert.Equal("1,500", shop.vitaminBalanceTextMesh.text);
		Assert.False(Playing("LevelStat"));
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: bought powerups in a game. Only equipped powerups drop: with Slow Mo bought and the Bomb unequipped,
	/// the combo's drop is Slow Mo with its product's data.
	/// </summary>
	[Fact]
	public void AnEquippedPowerupDropsInAGame()
	{
		StartAtMenu();
		Profile.AddToBalance(800);
		PharmacyModalContent shop = OpenShop();
		Select("Slow Mo");
		Press("B U Y");
		Select("Bomb");
		Press("U N E Q U I P");
		Assert.Equal("Slow Mo", Profile.GetEquippedPowerups().Single().product.name);
		Click(Shown("BackButton"));
		Run(1f);
		Click(Shown("CloseButton"));
		Run(1f);

		Click(Shown("PlayButton"));
		Run(3f);
		Engine.PressKey(KeyCode.Space);
		Run(2f);
		Powerup drop = null;
		for (int i = 0; i < 60 && drop == null; i++)
		{
			Shoot();
			Run(0.4f);
			drop = Object.FindObjectsOfType<Powerup>().FirstOrDefault(p => p.gameObject.activeInHierarchy && !p.isAntiPowerup);
		}
		Assert.NotNull(drop);
		Assert.Equal(PowerupType.SlowMo, drop.type);
		Assert.Equal(4f, drop.data.floatValue);
		Assert.Empty(Engine.errors);
	}

	static PlayerProfile Profile { get { return ProfileManager.GetCurrentProfile(); } }

	static Product Product(string name)
	{
		return Settings<ProductSettings>.Instance.GetProductByName(name);
	}

	static ProductListItem Row(PharmacyModalContent shop, string product)
	{
		return shop.productList.list.Cast<ProductListItem>().First(r => r.product.name == product);
	}

	static ProductOption Option(PharmacyModalContent shop, ProductOption.OptionType type)
	{
		return shop.productOptions.First(o => o.type == type);
	}

	static bool Playing(string sound)
	{
		return Object.FindObjectsOfType<AudioSource>().Any(a => a.isPlaying && a.clip != null && a.clip.name == sound);
	}

	/// <summary>
	/// Opens the menu from the title and the pharmacy from the menu, as a user clicks them.
	/// </summary>
	static PharmacyModalContent OpenShop()
	{
		Click(Shown("MenuButton"));
		Run(1f);
		Click(Shown("PharmacyButton"));
		Run(1f);
		return Object.FindObjectOfType<PharmacyModalContent>();
	}

	/// <summary>
	/// Drags the list's scrollbar to the product's row.
	/// </summary>
	static void Select(string product)
	{
		PharmacyModalContent shop = Object.FindObjectOfType<PharmacyModalContent>();
		List<ScrollableListItem> rows = shop.productList.list;
		int index = rows.FindIndex(r => ((ProductListItem)r).product.name == product);
		Quad bar = shop.scrollbar.background;
		Vector3 point = bar.transform.position + Vector3.up * (bar.size.y / 2f - bar.size.y * index / (rows.Count - 1));
		MoveCursor(shop.scrollbar.gameObject, point);
		Engine.ClickMouse(0);
		Engine.Step(Program.FrameTime);
		Engine.SetMouseButton(0, false);
		Engine.Step(Program.FrameTime);
		Assert.Equal(product, shop.productNameTextMesh.text);
	}

	/// <summary>
	/// Clicks the shown shop button with that label.
	/// </summary>
	static void Press(string label)
	{
		Click(Object.FindObjectsOfType<PharmacyButton>().First(b => b.gameObject.activeInHierarchy && b.GetComponent<TextMesh>().text == label).gameObject);
	}

	static GameObject Shown(string name)
	{
		return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).First(g => g.name == name && g.activeInHierarchy);
	}

	/// <summary>
	/// Moves the menu cursor over the object and clicks.
	/// </summary>
	static void Click(GameObject target)
	{
		MoveCursor(target, target.transform.position);
		Engine.ClickMouse(0);
		Engine.Step(Program.FrameTime);
	}

	/// <summary>
	/// Moves the menu cursor to where the point shows through the camera that sees the object.
	/// </summary>
	static void MoveCursor(GameObject target, Vector3 point)
	{
		LockedCursorMover cursor = Settings<GlobalHudSettings>.Instance.cursorSettings.cursor;
		Camera seen = cursor.camerasToTest.First(c => (c.cullingMask & (1 << target.layer)) != 0);
		Vector3 world = cursor.cameraToUse.ScreenToWorldPoint(seen.WorldToScreenPoint(point));
		cursor.transform.position = new Vector3(world.x, world.y, cursor.transform.position.z);
	}

	/// <summary>
	/// Aims the game cursor at the lowest pill and fires, switching to its colour first.
	/// </summary>
	static void Shoot()
	{
		Enemy target = Game.GetAllOnScreenPills().Where(e => !e.isTablet && !e.isAntiPowerup).OrderBy(e => e.transform.position.y).FirstOrDefault();
		if (target == null) return;
		if (target.colorId != Settings<ColorSettings>.Instance.playerColorId)
		{
			Engine.PressButton("Color Change");
			Engine.Step(Program.FrameTime);
		}
		Game.cursor.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, Game.cursor.transform.position.z);
		Engine.PressButton("Fire");
		Engine.Step(Program.FrameTime);
	}
}
