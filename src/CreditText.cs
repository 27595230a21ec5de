/*
 * Shows one credit, a title above a list of names, that types itself in and out in time with the
 * music. Beats set a target, and each frame the progress eases toward it and reveals that share of
 * every line.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class CreditText : MonoBehaviour
{
	public GUIText title;
	public GUIText name;
	
	private float progress = 0f;
	private float targetProgress = 0f;
	
	private Vector3 leftPosition = new Vector3(0.1f, 0.52f, 0);
	private Vector3 rightPosition = new Vector3(0.9f, 0.52f, 0);
	private Vector3 centerPosition = new Vector3(0.5f, 0.52f, 0);
	
	private string titleText = "LEAD DEVELOPER";
	private string nameText = "J O R D A N  B L A K E";
	
	void Start ()
	{
		Settings<BgmSettings>.Subscribe(this);
	}
	
	void OnDestroy ()
	{
		Settings<BgmSettings>.Unsubscribe(this);
	}
	
	void OnBeat (int beat)
	{
		// In each 16-beat cycle, the text starts revealing on beat 2 and starts hiding on beat 13.
		switch (beat % 16)
		{
			case 2: targetProgress = 1; break;
			case 13: targetProgress = 0f; break;
		}
	}
	
	void Update ()
	{
		transform.position = Vector3.zero;
		// For example, a 14-character title at progress 0.5 shows its first 7 characters.
		title.text = titleText.Substring(0, (int) Mathf.Lerp(0, titleText.Length, progress));
		name.text = string.Empty;
		
		var names = nameText.Split(new string[]{"\r\n"}, System.StringSplitOptions.None);
		foreach (var n in names)
		{
			name.text += n.Substring(0, (int) Mathf.Lerp(0, n.Length, progress)) + "\r\n";
		}
		
		// Closes 20% of the gap each frame and snaps once within 0.05, so progress settles exactly
		// on 0 or 1.
		progress = Mathf.Lerp(progress, targetProgress, 0.2f);
		
		if (Mathf.Abs(progress - targetProgress) < 0.05f)
			progress = targetProgress;
	}
	
	public void SetCredit(string title, string[] names)
	{
		titleText = title.ToUpper();
		nameText = string.Empty;
		
		foreach (var n in names)
		{
			// Puts a space after each character and trims the last one, so "Ann" becomes "A N N".
			// Each name ends with a line break, so the split in Update also yields an empty last
			// entry.
			nameText += Regex.Replace(n.ToUpper(), "(.)", "$1 ").Trim() + "\r\n";
		}
	}
	
	public void SetPosition(CreditTextPosition position)
	{
		switch (position)
		{
			case CreditTextPosition.Left:
				title.transform.position = name.transform.position = leftPosition;
				title.anchor = name.anchor = TextAnchor.UpperLeft;
				title.alignment = name.alignment = TextAlignment.Left;
				break;
			
			case CreditTextPosition.Right:
				title.transform.position = name.transform.position = rightPosition;
				title.anchor = name.anchor = TextAnchor.UpperRight;
				title.alignment = name.alignment = TextAlignment.Right;
				break;
			
			case CreditTextPosition.Center:
				title.transform.position = name.transform.position = centerPosition;
				title.anchor = name.anchor = TextAnchor.UpperCenter;
				title.alignment = name.alignment = TextAlignment.Center;
				break;
		}
		
		// Lifts the title 0.02 above the names.
		title.transform.position += new Vector3(0, 0.02f, 0);
	}
}
