/*
 * Builds PharmacyProduct view objects from catalogue Products and the current profile's ownership
 * info, and refreshes them after changes. It also turns equip and upgrade requests into profile
 * calls. A product counts as owned when the profile returns a non-null ProductInfo for it. Every
 * method reads the profile fresh through _profile.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ProductAdapter
{
	public static List<PharmacyProduct> GetAllProducts()
	{
		List<PharmacyProduct> mtgproducts = new List<PharmacyProduct>();
		
		foreach(Product p in Settings<ProductSettings>.Instance.products)
		{
			PharmacyProduct mtgp = AdaptProduct(p);
			mtgproducts.Add(mtgp);
		}

		return mtgproducts;
	}

	public static PharmacyProduct AdaptProduct(Product p)
	{
		ProductInfo info = _profile.GetProductInfo(p);

		PharmacyProduct mtgp = new PharmacyProduct();
		mtgp.guid = p.guid;
		mtgp.name = p.name;
		mtgp.type = p.type.ToString();
		string friendlyDescription = p.description;

		// Owned products show the profile's description; all others show the catalogue text.
		if (info != null)
			friendlyDescription = info.GetDescription();

		mtgp.description = WordWrapper.ApplySimpleWordWrap(friendlyDescription);

		// An empty catalogue description is replaced by the debug text with id 140, even when the
		// product is owned. This overrides the line above.
		if (p.description == string.Empty)
		{
			int defaultDebugId = 140;
			mtgp.description = WordWrapper.ApplySimpleWordWrap(Settings<DebugSettings>.Instance.GetDebugText(defaultDebugId));
		}
		
		mtgp.isPurchased = info == null ? false : true;
		mtgp.currentUpgradeLevel = 0;
		
		if (info != null)
			mtgp.currentUpgradeLevel = info.currentUpgradeLevel;
		
		mtgp.totalUpgradeLevel = p.GetTotalUpgradeCount();

		// Unowned products show the base cost. Owned products that can still be upgraded show the
		// cost of the next upgrade.
		mtgp.nextUpgradeCost = p.cost;
		
		if (info != null && mtgp.isUpgradable)
			mtgp.nextUpgradeCost = info.NextUpgrade().cost;
		
		if (p.type == ProductType.Powerup)
		{
			mtgp.isEquippable = true;
		}
		else
		{
			mtgp.isEquippable = false;
		}
		
		// Here "new" means the product is in the profile's available list and is not maxed.
		// UpdateProduct uses a balance test instead.
		List<Product> allAvailableProducts = Settings<ProductSettings>.Instance.GetAvailableProducts(ProfileManager.GetCurrentProfile());
		int availableProductCount = allAvailableProducts.Where( x => x.guid == p.guid).Count();

		mtgp.isNew = availableProductCount > 0 && !mtgp.isMaxed;
		
		mtgp.isEquipped = false;
		
		if (info != null)
			mtgp.isEquipped = info.enabled;
		
		mtgp.badgeTexture = Settings<ProductSettings>.Instance.GetBadgeByType( p.type );
		mtgp.iconTexture = p.GetIcon();
		
		
		return mtgp;
	}

	public static PharmacyProduct UpdateProduct(PharmacyProduct p)
	{
		Product product = Settings<ProductSettings>.Instance.GetProductByGuid(p.guid);
		// The result of GetProductByGuid is used directly, so the guid must match a catalogue
		// product.
		ProductInfo profileInfo = _profile.GetProductInfo(product);

		p.totalUpgradeLevel = product.GetTotalUpgradeCount();
		string friendlyDescription = string.Empty;

		if (profileInfo == null)
		{
			p.isPurchased = false;
			p.currentUpgradeLevel = 0;
			p.isEquipped = false;
			p.nextUpgradeCost = product.cost;
			friendlyDescription = product.description;
		}
		else
		{
			p.isPurchased = true;
			p.currentUpgradeLevel = profileInfo.currentUpgradeLevel;
			p.isEquipped = profileInfo.enabled;

			// When the product is owned but not upgradable, nextUpgradeCost keeps its previous
			// value.
			if (p.isUpgradable)
				p.nextUpgradeCost = profileInfo.NextUpgrade().cost;

			friendlyDescription = profileInfo.GetDescription();
		}

		p.description = WordWrapper.ApplySimpleWordWrap(friendlyDescription);
		// Here new means affordable, as in the available list: the balance covers the next cost and
		// the product is not maxed.
		p.isNew = p.nextUpgradeCost <= _profile.balance  && !p.isMaxed;

		return p;
	}

	public static void EquipProduct(PharmacyProduct p)
	{
		Product product = Settings<ProductSettings>.Instance.GetProductByGuid(p.guid);
		ProductInfo profileInfo = _profile.GetProductInfo(product);

		// Flips the equip state based on the view's flag, then saves. profileInfo is used without
		// a check, so only purchased products may be passed in.
		if (p.isEquipped)
		{
			profileInfo.Disable();
		}
		else
		{
			profileInfo.Enable();
		}
		
		_profile.Save();
	}
	
	public static void UpgradeProduct(PharmacyProduct p)
	{
		Product product = Settings<ProductSettings>.Instance.GetProductByGuid(p.guid);

		// Buys the product when it is unowned, otherwise buys its next upgrade when it is
		// upgradable, and otherwise does nothing. p itself is not updated here; UpdateProduct
		// re-reads the profile.
		if (!p.isPurchased)
		{
			_profile.PurchaseProduct(product);
		}
		else if (p.isUpgradable)
		{
			_profile.PurchaseProductUpgrade(product);
		}
	}

	private static PlayerProfile _profile
	{
		get { return ProfileManager.GetCurrentProfile(); }
	}
}
