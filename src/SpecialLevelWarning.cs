/*
 * Shows a warning overlay and title. Start plays a warning sound that respects time scale, and
 * Update copies overlayAlpha into the overlay colour every frame, editor included. In play mode
 * the object destroys itself once its animation stops. SetType adds " imminent" to the title;
 * SetCompleteType uses the text as given.
 */
using UnityEngine;


[ExecuteInEditMode]
public class SpecialLevelWarning : MonoBehaviour {

	public Quad overlay;
	public TextMesh title;
	
	[Range(0, 1)] public float overlayAlpha;

	// Use this for initialization
	void Start () {
		
		Settings<SfxSettings>.Instance.PlaySound("WarningKlaxon").RespectTimeScale();
	}
	
	// Update is called once per frame
	void Update () {
		
		if(overlay != null)
		{
			var overlayColor = overlay.color;
			overlayColor.a = overlayAlpha;
			overlay.color = overlayColor;
		}
		
		if(Application.isPlaying && !animation.isPlaying)
		{
			Destroy(gameObject);
		}
	}
	
	public void SetType(string type)
	{
		title.text = type + " imminent";
	}
	
	public void SetCompleteType(string type)
	{
		title.text = type;
	}
}
