/*
 * Swaps the renderer's material to materials[Id], and the particle system renderer's material too
 * if one exists. When listenToSettingsOnly is set, Update re-applies the player colour id every
 * frame.
 */
using UnityEngine;

public class ColorIdMaterialChanger : MonoBehaviour 
{
	public Material[] materials;
	public bool listenToSettingsOnly;
	public bool listenForChanges = true;
	
	public void ColorSet (int Id) 
	{
		// Id must be a valid index into materials.
		renderer.material = materials[Id];
		if (particleSystem != null)
		{
			particleSystem.renderer.material = materials[Id];
		}
	}
	
	private void ColorChange(int Id)
	{
		if (listenForChanges)
		{
			ColorSet(Id);
		}
	}
	
	private void Update()
	{
		if (listenToSettingsOnly)
		{
			ColorSet(Settings<ColorSettings>.Instance.playerColorId);
		}
	}
}
