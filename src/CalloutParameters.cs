/*
 * Holds the texts and the colorized flag for one callout, all set by the constructor.
 */
using UnityEngine;

public class CalloutParameters {
	public string titleText;
	public string subtitleText;
	public bool colorized;

	public CalloutParameters(string title, string subtitle, bool col) {
		titleText = title;
		subtitleText = subtitle;
		colorized = col;
	}
}
