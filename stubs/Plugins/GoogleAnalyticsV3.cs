// Stands in for the Google Analytics v3 plug-in: each hit is written as one log line.
using UnityEngine;

public class GoogleAnalyticsV3
{
	/// <summary>
	/// Never null here; the plug-in's getInstance gives its scene component, null until that
	/// component wakes.
	/// </summary>
	private static GoogleAnalyticsV3 instance = new GoogleAnalyticsV3();

	public static GoogleAnalyticsV3 getInstance()
	{
		return instance;
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log(string.Format("GA event: {0} / {1} / {2} / {3}", eventCategory, eventAction, eventLabel, value));
	}

	public void LogException(string exceptionDescription, bool isFatal)
	{
		Debug.Log(string.Format("GA exception: {0} (fatal {1})", exceptionDescription, isFatal));
	}

	public void LogItem(string transID, string name, string sku, string category, double price, long quantity)
	{
		Debug.Log(string.Format("GA item: {0} / {1} / {2} / {3} / {4} x {5}", transID, name, sku, category, price, quantity));
	}

	public void LogScreen(string title)
	{
		Debug.Log("GA screen: " + title);
	}

	public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
	{
		Debug.Log(string.Format("GA timing: {0} / {1} / {2} / {3}", timingCategory, timingInterval, timingName, timingLabel));
	}

	public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping)
	{
		Debug.Log(string.Format("GA transaction: {0} / {1} / {2} / {3} / {4}", transID, affiliation, revenue, tax, shipping));
	}
}
