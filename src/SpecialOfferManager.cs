/*
 * Fills the special offer panel. On each enable it shows one trader object at random, avoiding the
 * index stored in PlayerPrefs from the previous showing. On Start it shows the available or
 * unavailable panel depending on whether the purchaser holds a special offer. When it does, it
 * lists each item's count and the store's localized price. Buying disables UI input until the
 * purchase callback answers.
 */
using DiggyPurchasing;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class SpecialOfferManager : MonoBehaviour
{
    #region Nested

    /// <summary>
    /// Links one offer item name, matched against Type in SetUp, to its UI row and amount label.
    /// </summary>
    [Serializable]
    public struct SpecialOfferData
    {
        #region Inspector

        [SerializeField]
        private string _type;
        [SerializeField]
        private GameObject _gameObject;
        [SerializeField]
        private Text _amount;

        #endregion

        public GameObject GameObject { get { return _gameObject; } }
        public Text Amount { get { return _amount; } }
        public string Type { get { return _type; } }

    }
    #endregion

    #region Inspector
    [Header("Availability")]
    [SerializeField]
    private GameObject _available = null;
    [SerializeField]
    private GameObject _unavailable = null;

    [Header("Items")]
    [SerializeField]
    private SpecialOfferData[] _data = null;

    [Header("Button")]
    [SerializeField]
    private Button _buyButton = null;
    [SerializeField]
    private Text _priceLabel = null;

    [Header("Traders")]
    [SerializeField]
    private GameObject[] _traders = null;
    #endregion

    #region Monobehaviour Callbacks
    private void OnEnable()
    {
        SetTrader();
    }
    private void Start()
    {
        SetAvailability();
        // OnEnable runs before Start, so the first showing's choice is written and then deleted
        // here, and a later re-enable reads the default 0.
        PlayerPrefs.DeleteKey("Trader");
    }
    #endregion

    private void SetTrader()
    {
        for (int i = 0; i < _traders.Length; i++)
        {
            _traders[i].SetActive(false);
        }
        // A stored index past the end (e.g. 5 with 3 traders) falls back to trader 0 alone.
        // Otherwise every trader but the last shown is a candidate: with 3 traders and lastShown
        // 1, the candidates are traders 0 and 2.
        int lastShown = PlayerPrefs.GetInt("Trader", 0);
        GameObject[] avaliable;
        if (lastShown > _traders.Length - 1)
        {
            lastShown = 0;
            avaliable = new GameObject[] { _traders[lastShown] };
        }
        else
        {
            avaliable = _traders
                         .Where((g, i) => i != lastShown)
                         .ToArray();
        }
        var idx = Random.Range(0, avaliable.Length);
        avaliable[idx].SetActive(true);
        // Stores the position in _traders rather than in the candidate array, so the next call
        // excludes the right trader.
        PlayerPrefs.SetInt("Trader", Array.IndexOf(_traders, avaliable[idx]));
    }
    private void SetAvailability()
    {
        // Exactly one of the two panels is active, chosen by whether an offer exists.
        _available.SetActive(Purchaser.Instance.SpecialOffer != null);
        _unavailable.SetActive(Purchaser.Instance.SpecialOffer == null);
        if (Purchaser.Instance.SpecialOffer != null)
        {
            SetUp();
        }
    }

    private void SetUp()
    {
        Purchasable[] items = Purchaser.Instance.SpecialOffer.Items;
        foreach (Purchasable item in items)
        {
            Type type = item.Type;
            string itemName = string.Empty;
            // Maps the item's runtime type to the name used as SpecialOfferData.Type; an unmatched
            // type leaves the name empty.
            if (type.Equals(typeof(DiggyPurchasing.GoldBars)))
            {
                itemName = "Gold Bars";
            }
            else if (type.Equals(typeof(DiggyPurchasing.Hints)))
            {
                itemName = "Hints";
            }
            else if(type.Equals(typeof(DiggyPurchasing.TimeStop)))
            {
                itemName = "Time Stops";
            }
            // First throws if no entry's Type matches, so _data needs an entry for every item type
            // the offer can contain.
            var UIValue = _data.First(d => d.Type.Equals(itemName));

            // Only countable items show a row; a count of 3 displays "x3", and other items hide
            // their row.
            Countable countable = item as Countable;
            if (countable != null)
            {
                UIValue.Amount.text = "x" + countable.Count;
                UIValue.GameObject.SetActive(true);
            }
            else
            {
                UIValue.GameObject.SetActive(false);
            }
        }
        SetButton();

    }

    private void SetButton()
    {
        // Finds the store ID registered for the current offer, matched by object reference.
        var shopID = Purchaser.Items.First(x => x.Item == Purchaser.Instance.SpecialOffer).ShopID;
        var price = string.Empty;
        // Any lookup failure, such as no product with that ID, leaves the price empty and so
        // disables the button with "Not available".
        try
        {
            price = Purchaser.Products.First(p => p.definition.id.Equals(shopID)).metadata.localizedPriceString;
        }
        catch(Exception) { }
        if (string.IsNullOrEmpty(price))
        {
            _priceLabel.text = "Not available";
            _buyButton.interactable = false;
        }
        else
        {
            _priceLabel.text = price;
            _buyButton.interactable = true;
        }
    }

    #region UI
    public void PurchaseSpecialOffer()
    {
        var shopID = Purchaser.Items.First(x => x.Item == Purchaser.Instance.SpecialOffer).ShopID;
        var product = Purchaser.Products.First(p => p.definition.id.Equals(shopID));
        var eventSystem = FindObjectOfType<EventSystem>();
        // Blocks all UI input while the purchase is pending; both callbacks below turn it back on.
        eventSystem.enabled = false;

        // The success callback returns Complete, telling Unity IAP the purchase has been
        // processed.
        Purchaser.BuyProduct(shopID,
            () => { eventSystem.enabled = true; return UnityEngine.Purchasing.PurchaseProcessingResult.Complete; },
            (reason) => { eventSystem.enabled = true; Debug.Log("Special offer purchase failed: " + reason); });
    }
    #endregion
}
