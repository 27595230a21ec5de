/*
 * Shows a random line of the tips file in body whenever the object is enabled, and each frame
 * places title and body side by side, in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GameTips : MonoBehaviour {
	public TextMesh body;
	public TextMesh title;
	public float spacing;
	public TextAsset tips;
	
	private string[] _tips;
	
	void Start() {
		LoadTips();
	}
	
	void OnEnable() {
		// OnEnable runs before Start, so the tips may not be loaded yet.
		if(_tips == null) {
			LoadTips();
		}
		RandomTip();
	}
	
	void Update() {
		float titleXPos = -body.renderer.bounds.extents.x-spacing/2;
		float bodyXPos = title.renderer.bounds.extents.x+spacing/2;
		
		Vector3 pos = body.transform.localPosition;
		pos.x = bodyXPos;
		body.transform.localPosition = pos;
		
		pos = title.transform.localPosition;
		pos.x = titleXPos;
		title.transform.localPosition = pos;
	}
	
	void LoadTips() {
		_tips = tips.text.Split(new[] { "\r\n", "\n" }, System.StringSplitOptions.None);
	}
	
	public void RandomTip() {
		string tip = _tips[Random.Range(0, _tips.Length)];
		SetTip(tip);
	}
	
	public void SetTip(string tip) {
		body.text = tip;
	}
}
