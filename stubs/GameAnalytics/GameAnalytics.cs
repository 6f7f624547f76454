// Stands in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics): logs each event on one line and sends nothing.
using UnityEngine;

namespace GameAnalyticsSDK
{
	/// <summary>
	/// Unlike the SDK, arguments are not validated and Initialize reads no settings; each call only
	/// formats its arguments for Debug.Log.
	/// </summary>
	public static class GameAnalytics
	{
		public static void Initialize() { Log("initialized"); }
		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) { Log("resource " + flowType + " " + currency + " " + amount + " " + itemType + " " + itemId); }
		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score) { Log("progression " + progressionStatus + " " + progression01 + ":" + progression02 + ":" + progression03 + " " + score); }
		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType) { Log("business " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType); }
		public static void NewDesignEvent(string eventName) { Log("design " + eventName); }
		public static void NewErrorEvent(GAErrorSeverity severity, string message) { Log("error " + severity + " " + message.Replace('\n', ' ')); }
		public static void SetFacebookId(string facebookId) { Log("facebook id " + facebookId); }

		static void Log(string text) { Debug.Log("GameAnalytics: " + text); }
	}
}
