/*
 * Runs the gold bar shop popup. On enable, it fills the pack price labels from store products, or
 * marks them unavailable when purchasing is not initialized, and builds the special offer panel
 * when an offer exists. Each purchase disables the EventSystem to block input until the success or
 * failure callback turns it back on. On disable in the Game scene, the boost shop is reactivated.
 */
using DiggyPurchasing;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using TMPro;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

public class GoldBarShop : MonoBehaviour 
{
    /// <summary>
    /// Only displayed, as the text of the watch-ad reward label.
    /// </summary>
    private const int REWARD_FOR_AD = 5;

    /// <summary>
    /// Index i is matched to a product through GetIDForIndex, which maps only 0 to 3, so this array
    /// should hold at most four labels.
    /// </summary>
    [FormerlySerializedAs("diamondPackPrices")]
    public Text[] goldBarPackPrices;
    public TextMeshProUGUI specialOfferPrice;

    public GameObject offerAvailable;
    public GameObject offerUnavailable;

    public Text watchAdReward;
    public Button watchAdButton;

    public Sprite goldBarImage;
    public Sprite hintImage;
    public Sprite timeStopImage;

    private GameObject _specialOfferButton;

    public Image[] offerImages;
    public TextMeshProUGUI[] offerTexts;

    private void Awake()
    {
        // Cached here because the not-initialized branch of OnEnable hides this button and
        // SetUpSpecialOffer shows it again.
        _specialOfferButton = specialOfferPrice.GetComponentInParent<Button>().gameObject;
    }

    void Start()
    {
        watchAdReward.text = REWARD_FOR_AD.ToString();
    }

    void OnEnable()
    {
        if (Purchaser.IsInitialized())
        {
            for (int i = 0; i < goldBarPackPrices.Length; i++)
            {
                goldBarPackPrices[i].GetComponentInParent<Button>().enabled = true;
                // Enumerable.First throws if no product has the mapped ID.
                goldBarPackPrices[i].text = Purchaser.Products.First(x => x.definition.id == GetIDForIndex(i)).metadata.localizedPriceString;
            }

            offerAvailable.SetActive(Purchaser.Instance.SpecialOffer != null);
            offerUnavailable.SetActive(Purchaser.Instance.SpecialOffer == null);

            if (Purchaser.Instance.SpecialOffer != null)
            {
                SetUpSpecialOffer();
            }
        }
        else
        {
            for (int i = 0; i < goldBarPackPrices.Length; i++)
            {
                Button button = goldBarPackPrices[i].GetComponentInParent<Button>();
                goldBarPackPrices[i].text = "Not available";
                button.interactable = false;
            }

            offerAvailable.SetActive(false);
            offerUnavailable.SetActive(true);
            _specialOfferButton.SetActive(false);
        }

        AnalyticsManager.SendPopupOpened(Popup.GoldBarShop);
    }

    private void OnDisable()
    {
        // Closing this shop inside a game brings the boost shop back if it is not already active.
        if (SceneManager.GetActiveScene().name.Equals("Game") && !GameReferences.Instance.boostShop.activeInHierarchy)
        {
            GameReferences.Instance.boostShop.SetActive(true);
        }
    }

    /// <summary>
    /// offerImages and offerTexts need at least as many slots as the offer has items. An item of an
    /// unmatched type keeps its old image but its slot is still shown. The price comes from the
    /// store product whose ID is the shop ID of the Purchaser item wrapping this offer.
    /// </summary>
    private void SetUpSpecialOffer()
    {
        Purchasable[] items = Purchaser.Instance.SpecialOffer.Items;

        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].Type.Equals(typeof(DiggyPurchasing.GoldBars)))
            {
                offerImages[i].sprite = goldBarImage;
            }
            else if (items[i].Type.Equals(typeof(DiggyPurchasing.Hints)))
            {
                offerImages[i].sprite = hintImage;
            }
            else if (items[i].Type.Equals(typeof(DiggyPurchasing.TimeStop)))
            {
                offerImages[i].sprite = timeStopImage;
            }

            offerImages[i].transform.parent.gameObject.SetActive(true);

            SetUpSpecialItem(i, items[i]);
        }

        var specialOfferShopID = Purchaser.Items.First(x => x.Item == Purchaser.Instance.SpecialOffer).ShopID;
        specialOfferPrice.text = Purchaser.Products.First(x => x.definition.id == specialOfferShopID).metadata.localizedPriceString;
        specialOfferPrice.GetComponentInParent<Button>().gameObject.SetActive(true);
    }

    /// <summary>
    /// Countable items show a count label, so a count of 3 reads "x3"; other items hide the label.
    /// </summary>
    private void SetUpSpecialItem(int index, Purchasable item)
    {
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

    /// <summary>
    /// Any index outside 0 to 3 returns null, which matches no product.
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

    private void RewardAdIsPlayable(bool isPlayable)
    {
        watchAdButton.interactable = isPlayable;
    }

    /// <summary>
    /// The EventSystem is disabled so no other input runs during the purchase. Returning Complete
    /// from the success callback tells Unity IAP that processing is finished.
    /// </summary>
    public void PurchaseSpecialOffer()
    {
        var specialOfferShopID = Purchaser.Items.First(x => x.Item == Purchaser.Instance.SpecialOffer).ShopID;
        var product = Purchaser.Products.First(p => p.definition.id.Equals(specialOfferShopID));

        EventSystem sys = FindObjectOfType<EventSystem>();
        sys.enabled = false;

        Purchaser.BuyProduct(specialOfferShopID, () =>
        {
            sys.enabled = true;
            return PurchaseProcessingResult.Complete;
        }, reason =>
        {
            sys.enabled = true;
            Debug.Log("Special offer purchase failed: " + reason.ToString());
        });
    }

    /// <summary>
    /// bundleNum must be 0 to 3 to map to a pack ID. Both callbacks re-enable the EventSystem, so
    /// input returns whatever the outcome.
    /// </summary>
    public void PurchaseGoldBars(int bundleNum)
    {
        EventSystem sys = FindObjectOfType<EventSystem>();
        sys.enabled = false;

        var product = Purchaser.Products.First(p => p.definition.id.Equals(GetIDForIndex(bundleNum)));

        Purchaser.PurchaseSuccessful successfulPurchase = () =>
        {
            sys.enabled = true;
            return PurchaseProcessingResult.Complete;
        };

        Purchaser.PurchaseFailed failedPurchase = reason =>
        {
            sys.enabled = true;
        };

        Purchaser.BuyProduct(GetIDForIndex(bundleNum), successfulPurchase, failedPurchase);
    }
    

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
