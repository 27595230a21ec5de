/*
 * A homing particle that moves toward one enemy each frame and explodes it once within 1 unit,
 * then destroys itself. It also ends at once if the target was destroyed or deactivated. Once
 * ColorManager delivers a palette, its particles and trail are tinted each frame.
 */
using UnityEngine;

public class SingleColorEffect : MonoBehaviour, IColorizable
{
	public ParticleSystem particles;
	
	public Enemy target;
	public float lerpSpeed = .3f;
	public GameManager gameManager;
	public Material trailMaterial;
	
	public PaletteColorType colorOne;
	public PaletteColorType colorTwo;
	
	
	private bool registered = false;
	private PaletteColorType colorToUse;
	private Palette colors;
	
	
	public void Initialize(GameManager gameManager, Enemy target, int colorId)
	{
		this.gameManager = gameManager;
	    this.target = target;
        SetColor(colorId);
	}
	
	void Update()
	{
		if(!registered && ColorManager.instance != null)
		{
			ColorManager.instance.Register(this);
			registered = true;
		}

		if(colors != null)
		{
			particles.startColor = colors.GetColor(colorToUse);
			trailMaterial.SetColor("_TintColor", particles.startColor);	
		}
		
		// A target destroyed, or killed (put back in the pool) by other means, ends the effect.
		if(target == null || !target.gameObject.activeSelf)
		{
			Destroy(gameObject);
			return;
		}
		
		// A fixed Slerp fraction covers 30% of the remaining gap each frame at 0.3, so the
		// approach slows as it nears.
		transform.position = Vector3.Slerp(transform.position, target.transform.position, lerpSpeed);
		
		if(Vector3.Distance(transform.position, target.transform.position) < 1)
		{
			GameObject go = gameManager.ExplodePill(target, true); 
			Debug.Log(go);
			Destroy(gameObject);	
		}
	}
	
	/// <summary>
	/// Colour 0 uses colorOne and any other id uses colorTwo.
	/// </summary>
	public void SetColor(int colorID)
	{
		if(colorID == 0)
		{
			colorToUse = colorOne;
		}
		else
		{
			colorToUse = colorTwo;
		}

	}
	
	
	public void OnPaletteChanged(Palette colors)
	{
		this.colors = colors;	
	}
	
	public void OnDestroy()
	{
		if(ColorManager.instance != null)
		{
			ColorManager.instance.Unregister(this);
		}
	}
}
