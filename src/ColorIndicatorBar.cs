/*
 * Colours one edge bar every frame and holds its layout data. ColorIndicator calls Initialize
 * after instantiating the bar; it sets the quad's anchor and size and records a viewport position.
 * Update picks colorOne or colorTwo by the player colour id and looks that colour up in the
 * current palette, unless invincibility is active.
 */
using UnityEngine;

public class ColorIndicatorBar : MonoBehaviour {
	public Quad 						quad;
	public Vector2 							viewportPos;
	public PaletteColorType			colorOne;
	public PaletteColorType			colorTwo;
	
	// Update is called once per frame
	void Update () {
		UpdateColor();
	}
	
	void UpdateColor()
	{
		PaletteColorType colorType;
				
		// Player colour id 0 selects colorOne; any other id selects colorTwo.
		if(Settings<ColorSettings>.Instance.playerColorId == 0)
        {
        	colorType = colorOne;
		}
		else
		{	
			colorType = colorTwo;
		}

		// While invincible, the powerup's current colour replaces the palette colour entirely.
		Color color = _game.powerups.isInvincible ? _game.powerups.currentInvincibilityColor : ColorManager.instance.GetCurrentPalette().GetColor(colorType);

		quad.color = color;
	}
	
	void UpdatePosition()
	{
        transform.position = _cam.ViewportToWorldPoint(new Vector3(viewportPos.x, viewportPos.y, 10));
	}
	
	public void Initialize(GeometricAnchorPoint anchorPoint, Vector2 size, Vector2 viewportPos)
	{
        this.quad.anchor = anchorPoint;
        this.quad.size = size;
		this.viewportPos = viewportPos;
	}
	
	private Camera _cam
    {
        get { return _game.gameCamera; }
    }

    private GameManager _game
    {
		get { return Settings<GlobalReferenceSettings>.Instance.game; }
    }
}
