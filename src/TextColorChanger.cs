/*
 * Applies ColorChanger's colour to the TextMesh on the same object. The player colour is applied
 * as soon as Start finds the mesh, and the object is deactivated when there is none.
 */
using UnityEngine;

public class TextColorChanger : ColorChanger 
{
	[SerializeField][HideInInspector] private TextMesh _myTextMesh;
	
	/* Initialization Functions */
	private void Start()
	{
		_myTextMesh = GetComponent<TextMesh>();
		if (!_myTextMesh)
		{
			Debug.LogError("No TextMesh found.");
			gameObject.SetActive(false);
		}
		else
		{
			ColorChange(Settings<ColorSettings>.Instance.playerColorId);
		}
	}
	
	/* Public Functions */
	public override void UpdateColor()
	{
		// Nothing is applied while this component is disabled.
		if (_myTextMesh != null && enabled)
		{
			float alpha = shouldRespectCurrentAlpha ? _myTextMesh.color.a : overrideAlpha;
			_myTextMesh.color = GetColor(alpha);
		}
	}
}
