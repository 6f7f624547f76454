// Stands in for the Fyber SDK (FyberPlugin): every requested ad becomes available, and a started ad finishes at once as watched; none is shown.
using System;
using UnityEngine;
using UnityEngine.StandIn;

namespace FyberPlugin
{
	/// <summary>
	/// Fyber ignores the app id, token and user id, and the availability and finish callbacks
	/// arrive on a later Engine.Post step.
	/// </summary>
	public enum AdFormat { BRANDED_ENGAGE, REWARDED_VIDEO, INTERSTITIAL, OFFER_WALL, VIDEO }
	public enum AdStatus { RESULT_OK }

	public class Settings { }

	public class Fyber
	{
		public static Fyber With(string appId) { return new Fyber(); }
		public Fyber WithSecurityToken(string securityToken) { return this; }
		public Fyber WithUserId(string userId) { return this; }
		public Settings Start() { return new Settings(); }
	}

	public static class FyberCallback
	{
		static FyberCallback() { UnityEngine.StandIn.Engine.Resetting += () => { NativeError = null; AdAvailable = null; AdNotAvailable = null; AdFinished = null; }; }

		public static event Action<string> NativeError;
		public static event Action<Ad> AdAvailable;
		public static event Action<AdFormat> AdNotAvailable;
		public static event Action<AdResult> AdFinished;

		internal static void Available(Ad ad) { if (AdAvailable != null) AdAvailable(ad); }
		internal static void Finished(AdResult result) { if (AdFinished != null) AdFinished(result); }
	}

	public class Ad
	{
		internal Ad(AdFormat format) { AdFormat = format; }

		public AdFormat AdFormat { get; private set; }

		public void Start()
		{
			Debug.Log("Fyber: " + AdFormat + " ad shown and watched");
			Engine.Post(() => FyberCallback.Finished(new AdResult { AdFormat = AdFormat, Status = AdStatus.RESULT_OK, Message = "CLOSE_FINISHED" }));
		}
	}

	public class AdResult
	{
		public AdFormat AdFormat { get; internal set; }
		public AdStatus Status { get; internal set; }
		public string Message { get; internal set; }
	}

	public class RewardedVideoRequester
	{
		public static RewardedVideoRequester Create() { return new RewardedVideoRequester(); }
		public void Request() { Engine.Post(() => FyberCallback.Available(new Ad(AdFormat.REWARDED_VIDEO))); }
	}

	public class InterstitialRequester
	{
		public static InterstitialRequester Create() { return new InterstitialRequester(); }
		public void Request() { Engine.Post(() => FyberCallback.Available(new Ad(AdFormat.INTERSTITIAL))); }
	}
}
