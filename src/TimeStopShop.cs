/*
 * Fills a shop panel each time it is enabled. It shows four time-stop packs with fixed gold-bar
 * prices and amounts and, when Purchaser has a special offer, that offer's icons, counts and the
 * store's localized price. Buying a pack spends in-game gold bars directly and sets the shop
 * animator flag when the balance is too low. Buying the special offer goes through
 * Purchaser.BuyProduct, with the event system disabled until either callback runs.
 */
using System.Linq;
using DiggyPurchasing;
using UnityEngine;

public class TimeStopShop : MonoBehaviour
{
	/// <summary>
	/// Prices are in gold bars and are checked against and subtracted from GoldBars.Current in
	/// PurchaseTimeStop.
	/// </summary>
	private const int TIME_STOP_PACK_1_PRICE = 12;
	private const int TIME_STOP_PACK_2_PRICE = 54;
	private const int TIME_STOP_PACK_3_PRICE = 153;
	private const int TIME_STOP_PACK_4_PRICE = 265;

	/// <summary>
	/// These amounts appear as pack titles; PurchaseTimeStop grants packs 1 and 2 as the literals 1
	/// and 5, which equal these values.
	/// </summary>
	private const int TIME_STOP_PACK_1_AMOUNT = 1;
	private const int TIME_STOP_PACK_2_AMOUNT = 5;
	private const int TIME_STOP_PACK_3_AMOUNT = 15;
	private const int TIME_STOP_PACK_4_AMOUNT = 30;

	public TMPro.TextMeshProUGUI timeStopPack1Title;
	public TMPro.TextMeshProUGUI timeStopPack2Title;
	public TMPro.TextMeshProUGUI timeStopPack3Title;
	public TMPro.TextMeshProUGUI timeStopPack4Title;

	public TMPro.TextMeshProUGUI timeStopPack1Price;
	public TMPro.TextMeshProUGUI timeStopPack2Price;
	public TMPro.TextMeshProUGUI timeStopPack3Price;
	public TMPro.TextMeshProUGUI timeStopPack4Price;
	public TMPro.TextMeshProUGUI specialOfferPrice;

	public Sprite goldBarImage;
	public Sprite hintImage;
	public Sprite timeStopImage;
	public GameObject offerAvailable;
	public GameObject offerUnavailable;

	public UnityEngine.UI.Image[] offerImages;
	public TMPro.TextMeshProUGUI[] offerTexts;

	private void OnEnable()
	{
		timeStopPack1Price.text = TIME_STOP_PACK_1_PRICE.ToString();
		timeStopPack2Price.text = TIME_STOP_PACK_2_PRICE.ToString();
		timeStopPack3Price.text = TIME_STOP_PACK_3_PRICE.ToString();
		timeStopPack4Price.text = TIME_STOP_PACK_4_PRICE.ToString();

        // Exactly one of the two panels is active, depending on whether an offer exists.
        offerAvailable.SetActive(Purchaser.Instance.SpecialOffer != null);
        offerUnavailable.SetActive(Purchaser.Instance.SpecialOffer == null);

		if (Purchaser.Instance.SpecialOffer != null)
		{
			SetUpSpecialOffer();
		}

		SetTitles();

        // Use this method when a shop popup opens!
        AnalyticsManager.SendPopupOpened(Popup.BoostShop);
	}

	private void SetTitles()
	{
		timeStopPack1Title.text = TIME_STOP_PACK_1_AMOUNT.ToString();
		timeStopPack2Title.text = TIME_STOP_PACK_2_AMOUNT.ToString();
		timeStopPack3Title.text = TIME_STOP_PACK_3_AMOUNT.ToString();
		timeStopPack4Title.text = TIME_STOP_PACK_4_AMOUNT.ToString();
	}

	private void SetUpSpecialOffer()
	{
		// Item i fills slot i of offerImages and offerTexts, so both arrays need at least as many
		// entries as the offer has items. An item of another type keeps the slot's current sprite,
		// but the slot is still shown.
		for (int i = 0; i < Purchaser.Instance.SpecialOffer.Items.Length; i++)
		{
			if (Purchaser.Instance.SpecialOffer.Items[i].Type.Equals(typeof(DiggyPurchasing.GoldBars)))
			{
				offerImages[i].sprite = goldBarImage;
			}
			else if (Purchaser.Instance.SpecialOffer.Items[i].Type.Equals(typeof(DiggyPurchasing.Hints)))
			{
				offerImages[i].sprite = hintImage;
			}
			else if (Purchaser.Instance.SpecialOffer.Items[i].Type.Equals(typeof(DiggyPurchasing.TimeStop)))
			{
				offerImages[i].sprite = timeStopImage;
			}
			offerImages[i].transform.parent.gameObject.SetActive(true);
			SetUpSpecialItem(i, Purchaser.Instance.SpecialOffer.Items[i]);
		}

		// The offer's shop ID comes from Purchaser.Items and then selects the store product that
		// supplies the price; First throws if either lookup finds no match.
		var id = Purchaser.Items.First(x => x.Item == Purchaser.Instance.SpecialOffer).ShopID;
		specialOfferPrice.text = Purchaser.Products.First(x => x.definition.id == id).metadata.localizedPriceString;
		specialOfferPrice.GetComponentInParent<UnityEngine.UI.Button>().gameObject.SetActive(true);
	}

	private void SetUpSpecialItem(int index, Purchasable item)
	{
		// Countable items show "x" plus their count, such as "x5"; any other item hides its text.
		if (item is Countable)
		{
			offerTexts[index].gameObject.SetActive(true);
			offerTexts[index].text = "x" + ((Countable)item).Count;
		}
		else
		{
			offerTexts[index].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Indexes 0 to 3 map to the gold pack IDs, and any other index gives null.
	/// </summary>
	private string GetIDForIndex(int index)
	{
		switch (index)
		{
			case 0:
				return "Gold_Pack_1";

			case 1:
				return "Gold_Pack_2";

			case 2:
				return "Gold_Pack_3";

			case 3:
				return "Gold_Pack_4";

			default: 
				return null;
		}
	}

	public void PurchaseSpecialOffer()
    {
		var id = Purchaser.Items.First(x => x.Item == Purchaser.Instance.SpecialOffer).ShopID;
		var product = Purchaser.Products.First(p => p.definition.id.Equals(id));
        // The EventSystem is disabled while the store purchase runs, so the UI takes no input. The
        // success and failure callbacks both re-enable it, and the success callback returns
        // Complete to the purchasing flow.
        var sys = GameObject.FindObjectOfType<UnityEngine.EventSystems.EventSystem>();
        sys.enabled = false;
		Purchaser.BuyProduct(id, (() => { sys.enabled = true; return UnityEngine.Purchasing.PurchaseProcessingResult.Complete; }), (reason) => { sys.enabled = true; Debug.Log("Special offer purchase failed: " + reason.ToString()); });
    }

	public void PurchaseTimeStop(int packNumber)
	{
		// Pack numbers outside 1 to 4 do nothing.
		switch (packNumber)
		{
			case 1:
				// With 60 gold, pack 1 costs 12, so TimeStop rises by 1 and 48 gold bars remain.
				// With 10 gold, the shop flag is set and both balances stay unchanged.
				if (GoldBars.Current >= TIME_STOP_PACK_1_PRICE)
				{
					TimeStop.Current += 1;
					GoldBars.Current -= TIME_STOP_PACK_1_PRICE;
				}
				else
				{
					GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Shop, true);
				}
				break;
			
			case 2:
				// With 60 gold, pack 2 costs 54, so TimeStop rises by 5 and 6 gold bars remain.
				if (GoldBars.Current >= TIME_STOP_PACK_2_PRICE)
				{
					TimeStop.Current += 5;
					GoldBars.Current -= TIME_STOP_PACK_2_PRICE;
				}
				else
				{
					GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Shop, true);
				}
				break;
			
			case 3:
				if (GoldBars.Current >= TIME_STOP_PACK_3_PRICE)
				{
					TimeStop.Current += TIME_STOP_PACK_3_AMOUNT;
					GoldBars.Current -= TIME_STOP_PACK_3_PRICE;
				}
				else
				{
					GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Shop, true);
				}
				break;

			case 4:
				if (GoldBars.Current >= TIME_STOP_PACK_4_PRICE)
				{
					TimeStop.Current += TIME_STOP_PACK_4_AMOUNT;
					GoldBars.Current -= TIME_STOP_PACK_4_PRICE;
				}
				else
				{
					GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Shop, true);
				}
				break;
		}
	}

	/// <summary>
	/// Activating the object runs OnEnable again, which refreshes the prices, the titles and the
	/// offer.
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
