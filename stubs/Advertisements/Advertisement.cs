// Stands in for the Unity Ads package (UnityEngine.Advertisements): an ad is always ready and counts as watched at once; none is shown.
using System;
using UnityEngine.StandIn;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static Advertisement()
		{
			Engine.Resetting += () => isInitialized = false;
		}

		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			isInitialized = true;
		}

		public static bool IsReady()
		{
			return isInitialized;
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.Log("Ads: " + placementId + " shown and watched");
			if (showOptions != null && showOptions.resultCallback != null) Engine.Post(() => showOptions.resultCallback(ShowResult.Finished));
		}
	}
}
