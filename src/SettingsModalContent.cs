/*
 * Settings modal that initializes its music selection before the base modal. Construct finishes at
 * once, and Deconstruct waits one frame and then destroys the modal's GameObject.
 */
using UnityEngine;
using System.Collections;

public class SettingsModalContent : ModalContent
{
	public MusicSelection musicSelection;
	
	public override void Initialize()
	{
		musicSelection.Initialize();
		base.Initialize();
	}

	public override IEnumerator Construct()
    {
		yield break;
	}

	public override IEnumerator Deconstruct()
	{
		yield return false;
		Destroy(base.gameObject);
	}
}
