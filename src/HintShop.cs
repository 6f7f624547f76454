/*
 * Runs the hint shop popup, where hint packs are bought with gold bars and a special offer is
 * bought with real money. Each time the popup is enabled, OnEnable fills the price and title
 * labels from the constants below. It then shows either the special-offer panel or its
 * placeholder, depending on whether Purchaser.Instance.SpecialOffer is set, and reports the popup
 * to analytics. PurchaseHints works only on the local GoldBars and Hints balances.
 * PurchaseSpecialOffer finds the offer's shop ID through Purchaser.Items and hands it to
 * Purchaser.BuyProduct. UI input is blocked until the success or failure callback runs.
 */
using System.Linq;
using DiggyPurchasing;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using TMPro;
using UnityEngine.UI;

public class HintShop : MonoBehaviour
{
    /// <summary>
    /// Prices are in gold bars, and each one pairs with the amount of the same number below. The
    /// bigger packs cost less per hint: pack 1 is 32 per hint, pack 2 is 144 / 5 = 28.8, and pack 4
    /// is 706 / 30 ≈ 23.5.
    /// </summary>
    private const int HINT_PACK_1_PRICE = 32;
    private const int HINT_PACK_2_PRICE = 144;
    private const int HINT_PACK_3_PRICE = 408;
    private const int HINT_PACK_4_PRICE = 706;

    private const int HINT_PACK_1_AMOUNT = 1;
    private const int HINT_PACK_2_AMOUNT = 5;
    private const int HINT_PACK_3_AMOUNT = 15;
    private const int HINT_PACK_4_AMOUNT = 30;

    public TextMeshProUGUI hintPack1Title;
    public TextMeshProUGUI hintPack2Title;
    public TextMeshProUGUI hintPack3Title;
    public TextMeshProUGUI hintPack4Title;

    public TextMeshProUGUI hintPack1Price;
    public TextMeshProUGUI hintPack2Price;
    public TextMeshProUGUI hintPack3Price;
    public TextMeshProUGUI hintPack4Price;
    public TextMeshProUGUI specialOfferPrice;

    public Sprite goldBarImage;
    public Sprite hintImage;
    public Sprite timeStopImage;

    public GameObject offerAvailable;
    public GameObject offerUnavailable;

    public Image[] offerImages;
    public TextMeshProUGUI[] offerTexts;

    private void OnEnable()
    {
        hintPack1Price.text = HINT_PACK_1_PRICE.ToString();
        hintPack2Price.text = HINT_PACK_2_PRICE.ToString();
        hintPack3Price.text = HINT_PACK_3_PRICE.ToString();
        hintPack4Price.text = HINT_PACK_4_PRICE.ToString();

        Debug.Log("=======================");
        Debug.Log("Initializing Amount Texts...");
        Debug.Log("Hint Pack 1: " + hintPack1Price.text);
        Debug.Log("Hint Pack 2: " + hintPack2Price.text);
        Debug.Log("Hint Pack 3: " + hintPack3Price.text);
        Debug.Log("Hint Pack 4: " + hintPack4Price.text);
        Debug.Log("=======================");

        // The two panels get opposite values, so exactly one of them is active after this.
        offerAvailable.SetActive(Purchaser.Instance.SpecialOffer != null);
        offerUnavailable.SetActive(Purchaser.Instance.SpecialOffer == null);

        // SetUpSpecialOffer reads SpecialOffer.Items without a null check, so it may only run when
        // an offer exists.
        if (Purchaser.Instance.SpecialOffer != null)
        {
            SetUpSpecialOffer();
        }

        SetTitles();

        AnalyticsManager.SendPopupOpened(Popup.BoostShop);
    }

    private void SetTitles()
    {
        hintPack1Title.text = HINT_PACK_1_AMOUNT.ToString();
        hintPack2Title.text = HINT_PACK_2_AMOUNT.ToString();
        hintPack3Title.text = HINT_PACK_3_AMOUNT.ToString();
        hintPack4Title.text = HINT_PACK_4_AMOUNT.ToString();
    }

    private void SetUpSpecialOffer()
    {
        Purchasable[] items = Purchaser.Instance.SpecialOffer.Items;

        // Item i fills offerImages[i] and offerTexts[i], so both arrays need at least as many
        // entries as the offer has items. Slots past the item count are not touched here.
        for (int i = 0; i < items.Length; i++)
        {
            // The three type checks are independent. An item whose Type matches none of them keeps
            // whatever sprite the image already had.
            if (items[i].Type.Equals(typeof(DiggyPurchasing.GoldBars)))
                offerImages[i].sprite = goldBarImage;

            if (items[i].Type.Equals(typeof(DiggyPurchasing.Hints)))
                offerImages[i].sprite = hintImage;

            if (items[i].Type.Equals(typeof(DiggyPurchasing.TimeStop)))
                offerImages[i].sprite = timeStopImage;

            // This activates the image's parent, which is the slot container, so only slots that
            // receive an item are switched on here.
            offerImages[i].transform.parent.gameObject.SetActive(true);
            SetUpSpecialItem(i, items[i]);
        }

        // First throws when nothing matches, so the current offer must appear in Purchaser.Items
        // and its ShopID must match a product definition id.
        string key = Purchaser.Items.First(x => x.Item == Purchaser.Instance.SpecialOffer).ShopID;
        // localizedPriceString is the store's price text for the product, already formatted for
        // the user's currency.
        specialOfferPrice.text = Purchaser.Products.First(x => x.definition.id == key).metadata.localizedPriceString;
        // GetComponentInParent looks on the label's own object and then its ancestors, so this
        // reveals the buy button that contains the price label.
        specialOfferPrice.GetComponentInParent<Button>().gameObject.SetActive(true);
    }

    private void SetUpSpecialItem(int index, Purchasable item)
    {
        // The `as` cast gives null for purchasables that are not Countable. Those items get their
        // count label hidden instead of a quantity. For example, a Countable with Count 3 shows
        // "x3".
        Countable countable = item as Countable;

        if (countable != null)
        {
            offerTexts[index].gameObject.SetActive(true);
            offerTexts[index].text = "x" + countable.Count;
        }
        else
        {
            offerTexts[index].gameObject.SetActive(false);
        }
    }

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
        string key = Purchaser.Items.First(x => x.Item == Purchaser.Instance.SpecialOffer).ShopID;
        Product p = Purchaser.Products.First(x => x.definition.id.Equals(key));
        // The scene must contain an EventSystem. Disabling it blocks all UI input while the store
        // purchase is pending, and both callbacks below turn it back on.
        var sys = FindObjectOfType<EventSystem>();
        sys.enabled = false;

        var success = new Purchaser.PurchaseSuccessful(() =>
        {
            sys.enabled = true;
            // Complete tells Unity IAP that the purchase has been processed, so it is not
            // delivered again as pending.
            return PurchaseProcessingResult.Complete;
        });

        var fail = new Purchaser.PurchaseFailed(reason =>
        {
            sys.enabled = true;
            Debug.Log("Special offer purchase failed: " + reason);
        });

        Purchaser.BuyProduct(key, success, fail);
    }

    /// <summary>
    /// packNumber comes from the shop buttons and is expected to be 1 to 4; any other value changes
    /// nothing. Example: pack 3 with 500 gold bars adds 15 hints and leaves 500 − 408 = 92. With
    /// only 400, neither balance changes and the gold bar shop opens instead.
    /// </summary>
    public void PurchaseHints(int packNumber)
    {
        switch (packNumber)
        {
            case 1:
                if (GoldBars.Current >= HINT_PACK_1_PRICE)
                {
                    Hints.Current += HINT_PACK_1_AMOUNT;
                    GoldBars.Current -= HINT_PACK_1_PRICE;
                }
                else
                {
                    // Setting the Shop animator bool opens the gold bar shop, so the player can
                    // buy the gold bars they lack.
                    GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Shop, true);
                }
                break;
            case 2:
                if (GoldBars.Current >= HINT_PACK_2_PRICE)
                {
                    Hints.Current += HINT_PACK_2_AMOUNT;
                    GoldBars.Current -= HINT_PACK_2_PRICE;
                }
                else
                {
                    GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Shop, true);
                }
                break;
            case 3:
                if (GoldBars.Current >= HINT_PACK_3_PRICE)
                {
                    Hints.Current += HINT_PACK_3_AMOUNT;
                    GoldBars.Current -= HINT_PACK_3_PRICE;
                }
                else
                {
                    GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Shop, true);
                }
                break;
            case 4:
                if (GoldBars.Current >= HINT_PACK_4_PRICE)
                {
                    Hints.Current += HINT_PACK_4_AMOUNT;
                    GoldBars.Current -= HINT_PACK_4_PRICE;
                }
                else
                {
                    GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Shop, true);
                }
                break;
        }
    }

    /// <summary>
    /// Activating the object triggers OnEnable, which refreshes the prices, titles and special
    /// offer each time the shop is shown.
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
