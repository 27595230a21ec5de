/*
 * Defines the purchasable product catalog and each profile's per-product ownership state. A
 * Product holds its cost, descriptions and base data, plus an ordered list of upgrades whose data
 * replaces the base level by level. ProductInfo is the XML-serialized record of one owned product.
 * It stores only the guid, an enabled flag and the upgrade level, and looks up the Product lazily
 * from the ProductSettings singleton. ProductSettings finds products and works out what a profile
 * can afford by comparing either the base cost or the next upgrade's cost with the profile's
 * balance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.Linq;

[System.Serializable]
public class Product : UniqueObject
{
    public string name = "New Product";
    public string description;
    public string finalDescription;
    public ProductType type;
    public Texture2D icon;
    public int cost;
    public List<ProductUpgrade> upgrades = new List<ProductUpgrade>();
    public GenericVariable data = new GenericVariable();

    public Product()
    {

    }

    public GenericVariable GetMaxDataValue()
    {
        // The last upgrade's data is the maximum; a product with no upgrades uses its base data.
        if (upgrades == null || upgrades.Count == 0) return data;
        return upgrades[upgrades.Count - 1].data;
    }

    public int GetTotalUpgradeCount()
    {
        return upgrades.Count;
    }

    public Texture2D GetIcon()
    {
        // Falls back to the shared default icon held by the ProductSettings singleton.
        if (icon == null) return Settings<ProductSettings>.Instance.defaultIconTexture;
        return icon;
    }
}

[System.Serializable]
public class ProductUpgrade : UniqueObject
{
    public int cost;
    public Product product;
    public string description;
    public GenericVariable data = new GenericVariable();

    public ProductUpgrade(Product product)
    {
        this.product = product;
    }
}

[System.Serializable]
[XmlRoot("ProductInfo")]
public class ProductInfo
{
    [XmlIgnore]
    private Product _product;
    [XmlAttribute("guid")]
    public string guid;
    [XmlAttribute("enabled")]
    public bool enabled;
    /// <summary>
    /// Level 0 means the base product with no upgrades bought; level N means the first N upgrades
    /// are owned, up to upgrades.Count.
    /// </summary>
    [XmlAttribute("upgradelevel")]
    public int _currentUpgradeLevel;

    public ProductInfo()
    {

    }

    public ProductInfo(Product product)
    {
        _product = product;
        guid = product.guid;
    }

    /// <summary>
    /// The guid must exist in ProductSettings; otherwise _product is null and reading its guid
    /// throws.
    /// </summary>
    public ProductInfo(string guid)
    {
        _product = Settings<ProductSettings>.Instance.GetProductByGuid(guid);
        this.guid = _product.guid;
    }

    [XmlIgnore]
    public Product product
    {
        get
        {
            // A deserialized record carries only the guid, so the Product is looked up on first
            // access and then cached.
            if (_product == null)
            {
                _product = Settings<ProductSettings>.Instance.GetProductByGuid(guid);
            }
            return _product;
        }
        set
        {
            _product = value;
            // Keeps the serialized guid in step with the assigned product.
            guid = product.guid;
        }
    }

    public GenericVariable GetData()
    {
        // Level L maps to upgrade index L-1. Level 0 gives -1 and the base data, level 2 gives
        // upgrades[1].data, and levels above the count clamp to the last upgrade.
        int upgrade = Mathf.Clamp(_currentUpgradeLevel - 1, -1, product.upgrades.Count - 1);
        if(upgrade < 0) return product.data;
        return product.upgrades[upgrade].data;
    }

    public string GetDescription()
    {
        // Index L matches what NextUpgrade returns. With 3 upgrades, level 0 shows
        // upgrades[0].description and level 3 shows finalDescription; negative levels show the
        // base description.
        int upgrade = Mathf.Clamp(_currentUpgradeLevel, -1, product.upgrades.Count);
        if(upgrade < 0)
        {
            return _product.description;
        }

        if(upgrade == product.upgrades.Count)
        {
            return product.finalDescription;
        }

        return product.upgrades[upgrade].description;
    }
    
    public ProductUpgrade NextUpgrade()
    {
        int upgrade = _currentUpgradeLevel;

        // While the level is below the count, the upgrade at that index is the next one to buy; at
        // the count, null signals fully upgraded.
        if(upgrade < product.upgrades.Count)
        {
            return product.upgrades[upgrade];
        }

        return null;
    }

    public int GetNumUpgradeLevelsForDisplay()
    {
        // Counts the base purchase as a level, so level 0 displays as 1.
        return _currentUpgradeLevel + 1;
    }

    public int currentUpgradeLevel
    {
        get
        {
            // Writes the clamped value back, so a stored level of 5 with only 3 upgrades becomes
            // 3.
            _currentUpgradeLevel = Mathf.Min(product.upgrades.Count, _currentUpgradeLevel);
            return _currentUpgradeLevel;
        }
    }

    public bool isFullyUpgraded
    {
        get
        {
            return _currentUpgradeLevel == product.GetTotalUpgradeCount();
        }
    }

    public void Upgrade()
    {
        // Clamped to 0..upgrades.Count, so upgrading past the last level or downgrading below the
        // base leaves the level unchanged.
        _currentUpgradeLevel = Mathf.Clamp(_currentUpgradeLevel + 1, 0, product.upgrades.Count);
    }

    public void Downgrade()
    {
        _currentUpgradeLevel = Mathf.Clamp(_currentUpgradeLevel - 1, 0, product.upgrades.Count);
    }

    public void SetUpgradeLevel(int upgradeLevel)
    {
        // Only the upper bound is applied here; negative values are stored as given.
        _currentUpgradeLevel = Mathf.Min(product.GetTotalUpgradeCount(), upgradeLevel);
    }

    public void Enable()
    {
        enabled = true;
    }

    public void Disable()
    {
        enabled = false;
    }
}

public class ProductSettings : Settings<ProductSettings>
{
    public List<Product> products = new List<Product>();
    public BadgeInfo[] badges;
    public Texture2D defaultIconTexture;
    public Texture2D defaultBadgeTexture;

    public ProductSettings()
    {

    }

    public Product GetProductByGuid(string guid)
    {
        foreach (Product p in products)
        {
            if (p.guid == guid) return p;
        }
        return null;
    }

    public Product GetProductByName(string name)
    {
        foreach (Product p in products)
        {
            if (p.name == name) return p;
        }
        return null;
    }

    public Product[] GetFreeProducts()
    {
        // Free means a base cost of zero; upgrade costs are not checked.
        return products.Where(x => x.cost == 0).ToArray();
    }

    public string[] ProductNames()
    {
        return products.Select(x => x.name).ToArray();
    }

    public string[] ProductGuids()
    {
        return products.Select(x => x.guid).ToArray();
    }

    /// <summary>
    /// Counts affordable purchases, which include owned products whose next upgrade is affordable.
    /// </summary>
    public int GetUnpurchasedProductCount(PlayerProfile profile)
    {
        return GetAvailableProducts(profile).Count;
    }

    public List<Product> GetAvailableProducts(PlayerProfile profile)
    {
        List<Product> availableProducts = new List<Product>();
        foreach(Product p in products)
        {
            // No ProductInfo means the product isn't owned, so the base cost applies. Otherwise
            // the next upgrade's cost applies, and fully upgraded products are skipped. With a
            // balance of 100, an unowned product costing 80 is listed, but an owned one whose next
            // upgrade costs 150 is not.
            ProductInfo info = profile.GetProductInfo(p);
            if(info == null)
            {
                if(p.cost <= profile.balance) availableProducts.Add(p);
            }else
            {
                ProductUpgrade nextUpgrade = info.NextUpgrade();
                if (nextUpgrade == null) continue;
                if (nextUpgrade.cost <= profile.balance) availableProducts.Add(p);
            }

        }
        return availableProducts;
    }

    public int GetTotalItems()
    {
        int sum = 0;
        foreach(Product p in products)
        {
            // Each product counts once for its base purchase plus once per upgrade, so products
            // with 0 and 3 upgrades give 1 + 4 = 5.
            sum += 1 + p.GetTotalUpgradeCount();
        }

        return sum;
    }

    public List<Product> GetPowerupProducts()
    {
        List<Product> powerupProducts = new List<Product>();
        foreach(Product p in products)
        {
            // Selects only entries whose type is ProductType.Product.
            if(p.type == ProductType.Product)
            {
                powerupProducts.Add(p);
            }
        }

        return powerupProducts;
    }

    public Texture GetBadgeByType(ProductType type)
    {
        // The first badge with a matching type wins; with no match, the default badge texture is
        // returned.
        foreach(BadgeInfo info in badges)
        {
            if(info.type == type)
            {
                return info.badgeTexture;
            }
        }

        return defaultBadgeTexture;
    }

    public Product GetColorPaletteProduct()
    {
        // Found by display name, so if the catalog entry is renamed this returns null.
        return GetProductByName("Colors");
    }
}

[System.Serializable]
public class BadgeInfo
{
    public ProductType type;
    public Texture badgeTexture;

    public BadgeInfo()
    {

    }
}
