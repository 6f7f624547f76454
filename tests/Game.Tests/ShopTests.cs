using System.Collections.Generic;
using System.Linq;
using System.Net;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The real-money shop: prices from Purchaser's store, purchases answered unpaid or stopped at the receipt check.</summary>
	public class ShopTests : GameTest
	{
		readonly List<string> _log = new List<string>();

		public ShopTests()
		{
			ForgetStore();
			Engine.Logged += _log.Add;
		}

		/// <summary>Purchaser keeps its store in statics that outlive a reset; a new run starts without one.</summary>
		internal static void ForgetStore()
		{
			foreach (string field in new[] { "m_StoreController", "m_StoreExtensionProvider" })
				typeof(Purchaser).GetField(field, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
		}

		/// <summary>From the start to the map, with the shop under its UI canvas.</summary>
		internal static void OpenMap(System.Action beforeMap = null)
		{
			Program.Start();
			for (int i = 0; i < 3000 && Engine.ActiveSceneName != "Menu"; i++)
				Engine.Frame();
			beforeMap?.Invoke();
			SceneLoader.Load("Map");
			for (int i = 0; i < 600 && Engine.ActiveSceneName != "Map"; i++)
				Engine.Frame();
			Engine.Run(1);
			if (!Engine.AllGameObjects(true).Any(go => go.name == "Shop"))
			{
				Transform canvas = MapReferences.Instance.uiAnimator.transform;
				Engine.Build(() => { ShopBuilder.Add(canvas); ShopBuilder.AddMapAds(canvas); });
			}
		}

		static void Click(string name) { Program.Execute("click " + name); }

		[Fact]
		public void GoldPackIsRefusedAndTheShopStaysUsable()
		{
			OpenMap();
			int goldBars = GoldBars.Current;
			Click("Add Gold Bars");
			Engine.Run(0.1f);

			Assert.Contains("text Price: $0.99", Program.Screen());
			Assert.NotNull(Program.Find("Special Offer Unavailable"));
			Click("Gold Pack 1");
			Engine.Run(0.5f);

			Assert.Contains(_log, l => l.Contains("OnPurchaseFailed") && l.Contains("Gold_Pack_1"));
			Assert.Equal(goldBars, GoldBars.Current);
			Assert.True(Object.FindObjectOfType<EventSystem>().enabled);
			Assert.True(Pointer.IsClickable(Program.Find("Gold Pack 2")));
		}

		[Fact]
		public void SpecialOfferFromTheOfferServerIsShownAndRefused()
		{
			// The offer file server's replacement (stubs/OfferServer) served on a loopback port, as the README starts it.
			var port = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			port.Start();
			string web = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port;
			port.Stop();
			var server = new HttpListener();
			server.Prefixes.Add(web + "/");
			server.Start();
			server.BeginGetContext(Serve, server);
			System.Environment.SetEnvironmentVariable("GAME_WEB", web);
			try
			{
				OpenMap();
				Click("Add Gold Bars");
				Engine.Run(0.1f);
				int goldBars = GoldBars.Current, hints = Hints.Current, timeStops = TimeStop.Current;

				string screen = Program.Screen();
				Assert.Contains("text Amount: x100", screen);
				Assert.Contains("text Amount: x5", screen);
				Assert.Contains("text Amount: x3", screen);
				Assert.Equal("$0.99", Program.Find("Buy Special Offer/Price").GetComponent<Text>().text);
				Click("Buy Special Offer");
				Engine.Run(0.5f);

				Assert.Contains(_log, l => l.Contains("OnPurchaseFailed") && l.Contains("Special_Offer"));
				Assert.Equal((goldBars, hints, timeStops), (GoldBars.Current, Hints.Current, TimeStop.Current));
			}
			finally { server.Close(); }
		}

		static void Serve(System.IAsyncResult result)
		{
			var server = (HttpListener)result.AsyncState;
			if (!server.IsListening) return;
			var context = server.EndGetContext(result);
			server.BeginGetContext(Serve, server);
			string file = System.IO.Path.Combine(Application.dataPath, "..", "stubs", "OfferServer") + context.Request.Url.AbsolutePath;
			byte[] body = System.IO.File.ReadAllBytes(file);
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		[Fact]
		public void TheShopShowsOneSectionAtATime()
		{
			OpenMap();
			Click("Add Gold Bars");
			Click("Hints");
			Click("Hints");

			Assert.NotNull(Program.Find("Hint Pack 1"));
			Assert.Null(Program.Find("Gold Pack 1"));
		}

		[Fact]
		public void PaidPurchaseStopsAtTheReceiptCheck()
		{
			OpenMap();
			int goldBars = GoldBars.Current;
			Click("Add Gold Bars");
			Engine.Run(0.1f);

			UnityEngine.Purchasing.StandIn.Billing.MarkNextPurchasePaid();
			Click("Gold Pack 4");
			Engine.Run(0.5f);

			Assert.Contains(_log, l => l.Contains("Invalid receipt"));
			Assert.Equal(goldBars, GoldBars.Current);
			Assert.True(Object.FindObjectOfType<EventSystem>().enabled);
		}

		[Fact]
		public void ProductNotInTheStoreIsNotBought()
		{
			OpenMap();
			bool answered = false;

			Purchaser.BuyProduct("Gold_Pack_9", () => { answered = true; return PurchaseProcessingResult.Complete; }, reason => answered = true);
			Engine.Run(0.5f);

			Assert.False(answered);
			Assert.Contains(_log, l => l.StartsWith("BuyProductID: FAIL"));
		}

		[Fact]
		public void BuyingBeforeTheStoreIsReadyFailsAtOnce()
		{
			PurchaseFailureReason? failed = null;

			Purchaser.BuyProduct(Purchaser.kGoldBarPack1, () => PurchaseProcessingResult.Complete, reason => failed = reason);

			Assert.Equal(PurchaseFailureReason.PurchasingUnavailable, failed);
		}

		[Fact]
		public void RestoringOffApplePlatformsAnswersFalse()
		{
			OpenMap();
			bool? restored = null;

			Purchaser.Instance.RestorePurchases(result => restored = result);

			Assert.False(restored);
			Assert.Contains(_log, l => l.Contains("Not supported on this platform"));
		}
	}
}
