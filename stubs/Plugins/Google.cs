// Stands in for the Google Analytics plug-in (the static Google.analytics tracker): records the events and
// page views it is given instead of sending them.
using System.Collections.Generic;

public static class Google
{
	/// <summary>
	/// The tracker; null until the host sets one (e.g. Google.analytics = new GoogleAnalytics()).
	/// </summary>
	public static GoogleAnalytics analytics;
}

public class GoogleAnalytics
{
	/// <summary>
	/// Each logged event as { category, action, label }, oldest first.
	/// </summary>
	public readonly List<string[]> events = new List<string[]>();

	/// <summary>
	/// Each logged page name, oldest first.
	/// </summary>
	public readonly List<string> pageViews = new List<string>();

	public void logEvent(string category, string action, string label)
	{
		events.Add(new string[] { category, action, label });
	}

	public void logPageView(string page)
	{
		pageViews.Add(page);
	}
}
