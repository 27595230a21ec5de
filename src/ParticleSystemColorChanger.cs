/*
 * Sets a particle system's start colour from one palette entry on each palette change. Start
 * deactivates the object if it has no particle system, and Update registers with ColorManager on
 * the first frame the manager exists.
 */
using UnityEngine;

public class ParticleSystemColorChanger : MonoBehaviour, IColorizable
{
	/* Editor Fields */
	public PaletteColorType colorToUse;
	
	private ParticleSystem _mySystem;
	private bool registered;
	
	
	/* Initialization */
	private void Start()
	{
		_mySystem = gameObject.particleSystem;
		if(_mySystem == null)
		{
			Debug.LogError("CANT PUT ParticleSystemColorChanger ON SOMETHING THAT AINT A ParticleSystem");
			gameObject.SetActive(false);
		}
		
		registered = false;
	}
	
	private void Update()
	{
		if (!registered && ColorManager.instance != null)
		{
			ColorManager.instance.Register(this);
			registered = true;
		}
	}
	
	/* Interface Functions */
	public void OnPaletteChanged(Palette colors)
	{
		_mySystem.startColor = colors.GetColor(colorToUse);
	}
}
