/*
 * Shows or hides one action button, of type equip, purchase, upgrade or maxed, for a pharmacy
 * product. UpdateDisplay hides the display, shows it again only when the product's flags fit the
 * option's type, and sets the equip label. For purchase and upgrade it compares the current
 * profile balance with the next upgrade cost, switches between the purchasable and unpurchasable
 * backgrounds and moves the price text onto the visible one.
 */
using UnityEngine;

public class ProductOption : MonoBehaviour
{
    public enum OptionType { Equip, Purchase, Upgrade, Maxed };

    public PharmacyModalContent pharmacy;
    public OptionType type;

    public GameObject display;
    public TextMesh actionTextMesh;
    public TextMesh priceTextMesh;

    public GameObject equipDisplay;
    public GameObject purchasableDisplay;
    public GameObject unpurchasableDisplay;

    public void UpdateDisplay(PharmacyProduct product)
    {
        // Hiding first means an option stays hidden unless its case below shows it.
        Hide();

        switch (type)
        {
            case OptionType.Equip:
                if (product.isPurchased && product.isEquippable)
                {
                    Show();
                }

                // The label is set even when the option stays hidden.
                if (product.isEquipped)
                {
                    actionTextMesh.text = "U N E Q U I P";
                }
                else
                {
                    actionTextMesh.text = "E Q U I P";
                }
                break;

            case OptionType.Purchase:
                if (!product.isPurchased)
                {
                    Show();
                }
                // The backgrounds are updated even while the option is hidden, so they are already
                // correct if it is shown later.
                SetPurchasabilityDisplays(product);
                break;

            case OptionType.Upgrade:
                if (product.isUpgradable)
                {
                    Show();
                }
                SetPurchasabilityDisplays(product);
                break;

            case OptionType.Maxed:
                if (product.isMaxed)
                {
                    Show();
                }
                break;
        }

        if (priceTextMesh != null)
        {
            // The "n0" format adds group separators and no decimals, so 12500 becomes "12,500 MG"
            // in an English culture.
            priceTextMesh.text = string.Format("{0:n0}", product.nextUpgradeCost) + " MG";
        }
    }

    private void Show()
    {
        display.SetActive(true);
    }

    private void Hide()
    {
        display.SetActive(false);
    }

    private void HideEquipIcons()
    {
        if (equipDisplay == null)
        {
            return;
        }

        equipDisplay.SetActive(false);
    }

    private void HideUnpurchasableIcon()
    {
        if (unpurchasableDisplay == null)
        {
            return;
        }

        unpurchasableDisplay.SetActive(false);
    }

    /// <summary>
    /// Purchase and Upgrade options need both backgrounds and the price text assigned, because they
    /// are used here without null checks.
    /// </summary>
    private void SetPurchasabilityDisplays(PharmacyProduct product)
    {
        if (type != OptionType.Purchase && type != OptionType.Upgrade)
        {
            return;
        }
        var isPurchasable = product.nextUpgradeCost <= ProfileManager.GetCurrentProfile().balance;
        purchasableDisplay.SetActive(isPurchasable);
        unpurchasableDisplay.SetActive(!isPurchasable);
        var activeDisplay = isPurchasable ? purchasableDisplay : unpurchasableDisplay;
        // Setting parent keeps the label's world position and puts it under the active background,
        // so it shows and hides with that background.
        priceTextMesh.transform.parent = activeDisplay.transform;
    }
}
