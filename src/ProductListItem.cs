/*
 * Drives one pharmacy product row in a scrollable list. Initialize stores the product, records the
 * starting colours, assigns badge and icon textures and dims every quad. UpdateState then shows or
 * hides the equipped and new markers and sets alpha targets and a lerp speed from the row's list
 * state and whether the product is affordable, bought or equipped. UpdateDisplay eases each quad's
 * colour a step toward those targets, so repeated calls fade the row. ForceUpdate runs both and
 * jumps straight to the targets.
 */
using UnityEngine;

public class ProductListItem : ScrollableListItem
{
    public PharmacyProduct product;
    public Transform badges;
    public Transform icons;
    public Quad[] baseQuads;
    public Quad iconEquipped;
    public Quad iconEquippedCover;
    public Quad newTag;

    public Color deactivatedColor;

    public float purchasableActiveAlpha = 1.00f;
    public float purchasableInactiveAlpha = 0.75f;
    public float unpurchasableActiveAlpha = 0.20f;
    public float unpurchasableInactiveAlpha = 0.15f;

    private Color _iconBaseColor;
    private Color _iconEquippedColor;
    private Color _iconEquippedCoverColor;

    private float _iconEquippedAlphaTarget = 1.00f;
    private float _iconEquippedCoverAlphaTarget = 1.00f;

    private float _alphaTarget = 1.00f;
    private float _alphaLerpSpeed = 0.5f;

    private bool _isUnlocked = false;

    /// <summary>
    /// Reading material gives each renderer its own material instance, so the texture change does
    /// not spread to other rows that share the original material.
    /// </summary>
    private void SetTextures(Transform rendererHolder, Texture textureToUse)
    {
        var renderers = rendererHolder.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            r.material.mainTexture = textureToUse;
        }
    }

    public void Initialize(PharmacyProduct product, PharmacyModalContent pharmacy)
    {
        this.product = product;

        // The colours are read before the quads are overwritten with deactivatedColor below, so
        // the targets keep the inspector colours. baseQuads needs at least one entry.
        _iconBaseColor = baseQuads[0].color;
        _iconEquippedColor = iconEquipped.color;
        _iconEquippedCoverColor = iconEquippedCover.color;

        SetTextures(badges, product.badgeTexture);
        SetTextures(icons, product.iconTexture);

        // Each row starts dimmed, so the first non-immediate UpdateDisplay fades up from
        // deactivatedColor.
        foreach (Quad q in baseQuads)
        {
            q.color = deactivatedColor;
        }
        iconEquippedCover.color = deactivatedColor;

        UpdateState();
        UpdateDisplay();
    }

    public override void UpdateState()
    {
        if (product.isEquippable && product.isEquipped)
        {
            iconEquipped.renderer.enabled = true;
            iconEquippedCover.renderer.enabled = true;
        }
        else
        {
            iconEquipped.renderer.enabled = false;
            iconEquippedCover.renderer.enabled = false;
        }

        if (product.isNew)
        {
            newTag.renderer.enabled = true;
        }
        else
        {
            newTag.renderer.enabled = false;
        }

        // Both icon targets drop to zero on every call, and only the case that matches the state
        // raises one, so an Active row keeps the cover target at 0.
        _iconEquippedAlphaTarget = 0f;
        _iconEquippedCoverAlphaTarget = 0f;
        _alphaLerpSpeed = 0.15f;

        var newAlpha = 0f;
        switch (_listItemState)
        {
            case ScrollableListItemState.Active:
                newAlpha = unpurchasableActiveAlpha;
                // A row counts as purchasable when the balance covers the cost or the product is
                // already bought or equipped. With cost 500 and balance 300 on an unbought row,
                // the alpha is 0.20.
                if (product.nextUpgradeCost <= ProfileManager.GetCurrentProfile().balance || product.isPurchased || product.isEquipped)
                {
                    newAlpha = purchasableActiveAlpha;
                }

                _alphaTarget = newAlpha;
                _iconEquippedAlphaTarget = newAlpha;
                break;
            case ScrollableListItemState.Inactive:
                newAlpha = unpurchasableInactiveAlpha;
                if (product.nextUpgradeCost <= ProfileManager.GetCurrentProfile().balance || product.isPurchased || product.isEquipped)
                {
                    newAlpha = purchasableInactiveAlpha;
                }

                _alphaTarget = newAlpha;
                _iconEquippedCoverAlphaTarget = newAlpha;
                break;
            // An Invisible row fades to zero at speed 1, which reaches the target in a single
            // step.
            case ScrollableListItemState.Invisible:
                _alphaTarget = 0f;
                _alphaLerpSpeed = 1f;
                break;
        }
    }

    public override void UpdateDisplay(bool updateImmediately = false)
    {
        // Multiplying by the alpha target darkens the RGB: a target of 0.75 turns white into 0.75
        // grey. Alpha is then reset to 1 unless the row is invisible.
        var desiredColor = _iconBaseColor * _alphaTarget;


		if (_listItemState == ScrollableListItemState.Invisible)
		{
			desiredColor.a = _alphaTarget;
		}
		else
		{
			desiredColor.a = 1f;
		}

        // The equipped icon keeps its current RGB and only its alpha moves toward the target.
        var desiredIconEquippedColor = new Color(iconEquipped.color.r, iconEquipped.color.g, iconEquipped.color.b, _iconEquippedAlphaTarget);
        var desiredIconEquippedCoverColor = _iconEquippedCoverColor * _iconEquippedCoverAlphaTarget;

        // The cover's alpha is 0 on Active rows, 1 on Inactive rows, and follows the fade-out on
        // Invisible rows.
        if (_listItemState == ScrollableListItemState.Invisible)
        {
			desiredIconEquippedCoverColor.a = _alphaTarget;
		}
		else if (_listItemState == ScrollableListItemState.Active)
		{
			desiredIconEquippedCoverColor.a = 0f;
		}
		else
		{
			desiredIconEquippedCoverColor.a = 1f;
		}

        // This is the lerp factor. At 0.15 each call closes 15% of the remaining gap, so a gap of
        // 1.0 becomes 0.85 and then 0.7225, while 1 jumps straight to the target.
        var speed = updateImmediately ? 1f : _alphaLerpSpeed;
        foreach (Quad q in baseQuads)
        {
            q.color = Color.Lerp(q.color, desiredColor, speed);
        }

        iconEquipped.color = Color.Lerp(iconEquipped.color, desiredIconEquippedColor, speed);
        iconEquippedCover.color = Color.Lerp(iconEquippedCover.color, desiredIconEquippedCoverColor, speed);

		// The equipped icon has already been lerped, so this alpha change only reaches the new
		// tag. The tag takes the equipped icon's RGB and is opaque unless the row is invisible.
		if (_listItemState == ScrollableListItemState.Invisible)
		{
			desiredIconEquippedColor.a = 0;
		}
		else
		{
			desiredIconEquippedColor.a = 1;
		}
        newTag.color = Color.Lerp(newTag.color, desiredIconEquippedColor, speed);
    }

    /// <summary>
    /// Only the state is recorded here, and visuals change after the next UpdateState and
    /// UpdateDisplay.
    /// </summary>
    public override void SetActive()
    {
        _listItemState = ScrollableListItemState.Active;
    }

    public override void SetInactive()
    {
        _listItemState = ScrollableListItemState.Inactive;
    }

    public override void SetInvisible()
    {
        _listItemState = ScrollableListItemState.Invisible;
    }

    public override void ForceUpdate()
    {
        UpdateState();
        UpdateDisplay(true);
    }
}
