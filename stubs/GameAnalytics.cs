// Stand-in for the GameAnalytics SDK: logs the events it is given.
using UnityEngine;

namespace GameAnalyticsSDK
{
	public enum GAProgressionStatus { Undefined, Complete, Fail }

	public static class GameAnalytics
	{
		public static void Initialize() { Debug.Log("GameAnalytics: initialized"); }

		public static void NewProgressionEvent(GAProgressionStatus status, params string[] progression) { Debug.Log("GameAnalytics: " + status + " " + string.Join(" / ", progression)); }
	}
}
