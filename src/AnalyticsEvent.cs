using UnityEngine;

/// <summary>
/// Game analytics events. No analytics service is named in the project, so each event goes to the log with all its
/// fields.
/// </summary>
public static class AnalyticsEvent {

	public static void LogEvent(string category, string action, string label, long value)
	{
		Debug.Log (string.Format ("Analytics Event : {0} --> action : {1} --> label : {2} --> value : {3}", category, action, label, value));
	}

	public static void LogItemClickEvent(string item)
	{
		LogItemClickEvent (item, string.Empty);
	}

	public static void LogItemClickEvent(string item, string keyword)
	{
		LogEvent ("Item Click", item, keyword, 0);
	}

	public static void LogItemShowEvent(string item, string keyword)
	{
		LogEvent ("Item Show", item, keyword, 0);
	}

	public static void LogItemSuccessEvent(string item)
	{
		LogEvent ("Item Success", item, string.Empty, 0);
	}

	/// <summary>
	/// Runs log only when send is set, so a component can switch its own events off.
	/// </summary>
	public static void CheckLogEvent(bool send, System.Action log)
	{
		if (send) {
			log ();
		}
	}
}
