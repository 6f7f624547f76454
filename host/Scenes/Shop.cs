using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
	/// <summary>The shop popup and the rewarded-ad UI that the Map, Game and Mansion scene files hold under their canvas.</summary>
	public static class ShopBuilder
	{
		// Project assets: one of each for the whole run, as Unity loads an asset once.
		static SceneSpecificReferencesProvider _references;
		static AdAudioHandler _adAudio;

		static ShopBuilder()
		{
			Engine.Resetting += () => { _references = null; _adAudio = null; };
		}

		/// <summary>The shop popup: section toggles, the gold bar, hint and time stop sections, the special offer and the
		/// shop's video ad. The scene's UI animator (on the canvas unless given) opens it with its "Shop" bool.</summary>
		public static GameObject Add(Transform canvas, Animator uiAnimator = null)
		{
			Sprite goldBar = Make.Sprite("Gold Bar"), hint = Make.Sprite("Hint"), timeStop = Make.Sprite("Time Stop");
			uiAnimator = uiAnimator ?? canvas.GetComponent<Animator>();
			GameObject shop = Make.Object("Shop", canvas, uiAnimator == null);
			Toggle hintsToggle = Make.Toggle("Hints", shop.transform);
			Toggle goldBarsToggle = Make.Toggle("Gold Bars", shop.transform);
			Toggle timeStopsToggle = Make.Toggle("Time Stops", shop.transform);
			hintsToggle.group = goldBarsToggle.group = timeStopsToggle.group = shop.AddComponent<ToggleGroup>();

			// Gold bars: the packs sold for money, the special offer and the shop's video ad.
			GameObject goldSection = Make.Object("Gold Bar Shop", shop.transform, false);
			GoldBarShop goldShop = goldSection.AddComponent<GoldBarShop>();
			goldShop.goldBarPackPrices = new Text[4];
			for (int i = 0; i < 4; i++)
			{
				int pack = i;
				Button button = Make.Button("Gold Pack " + (i + 1), goldSection.transform, () => goldShop.PurchaseGoldBars(pack));
				goldShop.goldBarPackPrices[i] = Make.Add<Text>("Price", button.transform);
			}
			goldShop.goldBarImage = goldBar;
			goldShop.hintImage = hint;
			goldShop.timeStopImage = timeStop;
			Offer(goldSection.transform, goldShop.PurchaseSpecialOffer, out goldShop.offerAvailable, out goldShop.offerUnavailable, out goldShop.specialOfferPrice, out goldShop.offerImages, out goldShop.offerTexts);
			goldShop.watchAdButton = Make.Button("Free Gold Bars", goldSection.transform);
			goldShop.watchAdReward = Make.Add<Text>("Reward", goldShop.watchAdButton.transform);

			ShopAdData adData = ScriptableObject.CreateInstance<ShopAdData>();
			adData.Reward = 5;
			ShopAdManager shopAd = goldSection.AddComponent<ShopAdManager>();
			Set(shopAd, "_data", adData);
			Set(shopAd, "_service", FyberService(shopAd.EnableButton, shopAd.DisableButton, shopAd.ApplyReward));
			Set(shopAd, "_amount", goldShop.watchAdReward);
			Set(shopAd, "_watchButton", goldShop.watchAdButton);
			goldShop.watchAdButton.onClick.AddListener(shopAd.PlayVideoAd);

			// Hints and time stops, bought with gold bars.
			GameObject hintSection = Make.Object("Hint Shop", shop.transform, false);
			HintShop hintShop = hintSection.AddComponent<HintShop>();
			hintShop.hintPack1Title = Make.Text("Hint Pack 1 Amount", hintSection.transform);
			hintShop.hintPack2Title = Make.Text("Hint Pack 2 Amount", hintSection.transform);
			hintShop.hintPack3Title = Make.Text("Hint Pack 3 Amount", hintSection.transform);
			hintShop.hintPack4Title = Make.Text("Hint Pack 4 Amount", hintSection.transform);
			hintShop.hintPack1Price = Pack("Hint Pack 1", hintSection.transform, () => hintShop.PurchaseHints(1));
			hintShop.hintPack2Price = Pack("Hint Pack 2", hintSection.transform, () => hintShop.PurchaseHints(2));
			hintShop.hintPack3Price = Pack("Hint Pack 3", hintSection.transform, () => hintShop.PurchaseHints(3));
			hintShop.hintPack4Price = Pack("Hint Pack 4", hintSection.transform, () => hintShop.PurchaseHints(4));
			hintShop.goldBarImage = goldBar;
			hintShop.hintImage = hint;
			hintShop.timeStopImage = timeStop;
			Offer(hintSection.transform, hintShop.PurchaseSpecialOffer, out hintShop.offerAvailable, out hintShop.offerUnavailable, out hintShop.specialOfferPrice, out hintShop.offerImages, out hintShop.offerTexts);

			GameObject timeSection = Make.Object("Time Stop Shop", shop.transform, false);
			TimeStopShop timeShop = timeSection.AddComponent<TimeStopShop>();
			timeShop.timeStopPack1Title = Make.Text("Time Stop Pack 1 Amount", timeSection.transform);
			timeShop.timeStopPack2Title = Make.Text("Time Stop Pack 2 Amount", timeSection.transform);
			timeShop.timeStopPack3Title = Make.Text("Time Stop Pack 3 Amount", timeSection.transform);
			timeShop.timeStopPack4Title = Make.Text("Time Stop Pack 4 Amount", timeSection.transform);
			timeShop.timeStopPack1Price = Pack("Time Stop Pack 1", timeSection.transform, () => timeShop.PurchaseTimeStop(1));
			timeShop.timeStopPack2Price = Pack("Time Stop Pack 2", timeSection.transform, () => timeShop.PurchaseTimeStop(2));
			timeShop.timeStopPack3Price = Pack("Time Stop Pack 3", timeSection.transform, () => timeShop.PurchaseTimeStop(3));
			timeShop.timeStopPack4Price = Pack("Time Stop Pack 4", timeSection.transform, () => timeShop.PurchaseTimeStop(4));
			timeShop.goldBarImage = goldBar;
			timeShop.hintImage = hint;
			timeShop.timeStopImage = timeStop;
			Offer(timeSection.transform, timeShop.PurchaseSpecialOffer, out timeShop.offerAvailable, out timeShop.offerUnavailable, out timeShop.specialOfferPrice, out timeShop.offerImages, out timeShop.offerTexts);

			// The trader's special offer panel.
			GameObject special = Make.Object("Special Offer", shop.transform);
			SpecialOfferManager offer = special.AddComponent<SpecialOfferManager>();
			GameObject available = Make.Object("Special Offer Available", special.transform);
			var data = new SpecialOfferManager.SpecialOfferData[3];
			string[] types = { "Gold Bars", "Hints", "Time Stops" };
			for (int i = 0; i < types.Length; i++)
			{
				object entry = data[i];
				GameObject item = Make.Object(types[i], available.transform, false);
				Set(entry, "_type", types[i]);
				Set(entry, "_gameObject", item);
				Set(entry, "_amount", Make.Add<Text>("Amount", item.transform));
				data[i] = (SpecialOfferManager.SpecialOfferData)entry;
			}
			Button buy = Make.Button("Buy Special Offer", available.transform, offer.PurchaseSpecialOffer);
			Set(offer, "_available", available);
			Set(offer, "_unavailable", Make.Object("Special Offer Unavailable", special.transform));
			Set(offer, "_data", data);
			Set(offer, "_buyButton", buy);
			Set(offer, "_priceLabel", Make.Add<Text>("Price", buy.transform));
			Set(offer, "_traders", new[] { Make.Object("Trader 1", special.transform), Make.Object("Trader 2", special.transform) });

			ShopManager manager = shop.AddComponent<ShopManager>();
			Set(manager, "_hintsToggle", hintsToggle);
			Set(manager, "_goldBarsToggle", goldBarsToggle);
			Set(manager, "_timeStopsToggle", timeStopsToggle);
			Set(manager, "_hintsSection", hintSection);
			Set(manager, "_goldBarsSection", goldSection);
			Set(manager, "_timeStopsSection", timeSection);
			Set(manager, "_referencesProvider", References());
			Make.Button("Close Shop", shop.transform, manager.Close);
			if (uiAnimator != null)
				Make.Popups(uiAnimator, (Strings.AnimatorParameters.Shop, shop));
			return shop;
		}

		/// <summary>The map's Unity Ads buttons (energy and gold bars) and the daily "Watch An Ad" prompt with its
		/// Fyber video; the Map scene holds these beside the shop.</summary>
		public static UnityAds AddMapAds(Transform canvas, Animator uiAnimator = null)
		{
			uiAnimator = uiAnimator ?? canvas.GetComponent<Animator>();
			GameObject ads = Make.Object("Ads", canvas);
			GameObject prompt = Make.Object("Watch An Ad", canvas, uiAnimator == null);
			UnityAds unityAds = ads.AddComponent<UnityAds>();
			unityAds.energyAdButton.button = Make.Button("Ad For Energy", ads.transform);
			unityAds.shopGoldBarButton.button = Make.Button("Ad For Gold Bars", ads.transform);
			unityAds.popupGoldBarButton.button = Make.Button("Watch Unity Ad", prompt.transform);
			WatchAnAd watch = prompt.AddComponent<WatchAnAd>();
			watch.rewardText = Make.Text("Reward", prompt.transform);
			Make.Button("Watch Video", prompt.transform, watch.WatchAd);
			if (uiAnimator != null)
				Make.Popups(uiAnimator, (Strings.AnimatorParameters.WatchAnAd, prompt));
			return unityAds;
		}

		static TextMeshProUGUI Pack(string name, Transform parent, UnityAction buy)
		{
			return Make.Text("Price", Make.Button(name, parent, buy).transform);
		}

		/// <summary>A section's special offer: three item slots, the price button, and the panel shown when there is none.</summary>
		static void Offer(Transform section, UnityAction buy, out GameObject available, out GameObject unavailable, out TextMeshProUGUI price, out Image[] images, out TextMeshProUGUI[] texts)
		{
			available = Make.Object("Offer Available", section);
			unavailable = Make.Object("Offer Unavailable", section);
			images = new Image[3];
			texts = new TextMeshProUGUI[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject slot = Make.Object("Offer Item " + (i + 1), available.transform, false);
				images[i] = Make.Image("Image", slot.transform);
				texts[i] = Make.Text("Count", slot.transform);
			}
			price = Make.Text("Price", Make.Button("Buy Offer", available.transform, buy).transform);
		}

		/// <summary>The Fyber video service asset with its events wired to the shop's ad panel.</summary>
		static FyberService FyberService(UnityAction available, UnityAction notAvailable, UnityAction completed)
		{
			FyberService service = ScriptableObject.CreateInstance<FyberService>();
			service.name = "Fyber Service";
			Set(service, "_audio", AdAudio());
			Set(service, "_videoAdAvailable", Event(available));
			Set(service, "_videoAdNotAvailable", Event(notAvailable));
			Set(service, "_interstitialAdCompleted", new UnityEvent());
			Set(service, "_videoAdCompleted", Event(completed));
			return service;
		}

		static UnityEvent Event(UnityAction action)
		{
			var e = new UnityEvent();
			e.AddListener(action);
			return e;
		}

		static SceneSpecificReferencesProvider References()
		{
			if (_references == null)
				_references = ScriptableObject.CreateInstance<SceneSpecificReferencesProvider>();
			return _references;
		}

		static AdAudioHandler AdAudio()
		{
			if (_adAudio == null)
			{
				_adAudio = ScriptableObject.CreateInstance<AdAudioHandler>();
				Set(_adAudio, "_references", References());
			}
			return _adAudio;
		}

		/// <summary>Sets a serialized private field, as the scene file does.</summary>
		static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}
	}
}
