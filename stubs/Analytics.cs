// Stand-in for Unity Analytics (logs events) and Remote Settings (no server: callers get their defaults).
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string name) { Debug.Log("Analytics: " + name); }
		public static void CustomEvent(string name, IDictionary<string, object> data) { Debug.Log("Analytics: " + name + " " + string.Join(", ", data)); }
	}

	public static class AnalyticsEvent
	{
		static void Log(string text) { Debug.Log("AnalyticsEvent: " + text); }
		public static void LevelStart(int level) { Log("LevelStart " + level); }
		public static void LevelFail(int level, IDictionary<string, object> data) { Log("LevelFail " + level + " " + string.Join(", ", data)); }
		public static void LevelComplete(int level) { Log("LevelComplete " + level); }
		public static void TutorialStart() { Log("TutorialStart"); }
		public static void TutorialComplete() { Log("TutorialComplete"); }
		public static void PostAdAction(bool rewarded) { Log("PostAdAction rewarded " + rewarded); }
		public static void AdSkip(bool rewarded) { Log("AdSkip rewarded " + rewarded); }
		public static void AdStart(bool rewarded) { Log("AdStart rewarded " + rewarded); }
		public static void IAPTransaction(string context, float price, string itemId, string itemType, string level, string transactionId, IDictionary<string, object> data) { Log("IAPTransaction " + context + " " + itemId + " " + price); }
	}
}

namespace UnityEngine
{
	public static class RemoteSettings
	{
		public static int GetInt(string key, int defaultValue) { return defaultValue; }
		public static float GetFloat(string key, float defaultValue) { return defaultValue; }
	}
}
