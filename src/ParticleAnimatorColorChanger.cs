/*
 * Tints every key of a legacy ParticleAnimator's colour animation with one palette colour. Update
 * registers with ColorManager on the first frame the manager is found.
 */
using UnityEngine;

[RequireComponent (typeof (ParticleAnimator))]
public class ParticleAnimatorColorChanger : MonoBehaviour, IColorizable 
{
	/* Editor Fields */
	public PaletteColorType colorToUse;

	private ParticleAnimator _animator;
	private bool registered;
	
	/* Initialization */
	private void Start()
	{
		_animator = gameObject.GetComponent<ParticleAnimator>();
		if(_animator == null)
		{
			Debug.LogError("CANT PUT ParticleAnimatorColorChanger ON SOMETHING THAT AINT A ParticleAnimator");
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
		Color c = colors.GetColor(colorToUse);
		Color[] colorArray = new Color[_animator.colorAnimation.Length];
		// Each key takes the palette RGB but keeps its own alpha, so a key at alpha 0.5 stays at
		// 0.5 and the fade shape survives. The new array is written back whole.
		for (int i = 0; i < _animator.colorAnimation.Length; ++i)
		{
			colorArray[i] = new Color(c.r, c.g, c.b, _animator.colorAnimation[i].a);
		}
		
		_animator.colorAnimation = colorArray;
	}
}
