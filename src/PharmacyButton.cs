/*
 * On a cursor press, reports itself to its pharmacy content and gives a short scale shake.
 */
using UnityEngine;

public class PharmacyButton : MonoBehaviour {
	public PharmacyAction buttonAction;
	public PharmacyModalContent pharmacy;

	private void OnCursorDown()
	{
		pharmacy.OnButtonPressed(this);
		iTween.ShakeScale(gameObject, .2f * Vector3.one, .1f);
	}
}
