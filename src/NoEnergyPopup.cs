/*
 * Drives an out-of-energy popup that shows gold bars and energy, a countdown to the next refill,
 * and gold-bar priced options: a full refill for 20, and unlimited energy for 3 or 6 hours at 80
 * or 120. While enabled it listens to Energy and GoldBars change events to refresh labels and play
 * quantity animations, and Update keeps the countdown ticking. Purchases spend gold through
 * GoldBars.TrySpend, and a failed spend opens the shop at its gold-bar section instead. Restoring
 * purchases blocks UI input until Purchaser calls back.
 */
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine;
using static Audio;

public class NoEnergyPopup : MonoBehaviour
{
    public Button vungleButton;
    public Button fullRefilButton;
    public Button restorePurchasesButton;
    public Button infiniteEnergy3HButton;
    public Button infiniteEnergy6HButton;
    public TextMeshProUGUI infiniteEnergy3HPriceText;
    public TextMeshProUGUI infiniteEnergy6HPriceText;
    public TextMeshProUGUI infiniteEnergy3HDuration;
    public TextMeshProUGUI infiniteEnergy6HDuration;
    public TextMeshProUGUI timeLeftForRefill;
    public TextMeshProUGUI timeLeftText;
    public TextMeshProUGUI fullRefillPrice;
    public TextMeshProUGUI goldBars;
    public TextMeshProUGUI energy;
    public GameObject timeLeftPanel;
    public Animator quantitiesBarAnimator;

    /// <summary>
    /// Records whether the countdown is already hidden, so Update calls SetUpUI only once after
    /// energy reaches 5 rather than every frame.
    /// </summary>
    bool timeLeftHidden;

    AudioState _musicState;
    AudioState _soundState;

    void OnEnable()
    {
        // Listeners are added here and removed in OnDisable, so a hidden popup does not react to
        // changes.
        Energy.ValueChanged.AddListener(EnergyValueChanged);
        GoldBars.ValueChanged.AddListener(GoldBarsValueChanged);
        SetUpUI();

        AnalyticsManager.SendPopupOpened(Popup.NoEnergy);

        _musicState = CognitoWrapper.MusicState;
        _soundState = CognitoWrapper.SoundState;
    }

    void OnDisable()
    {
        Energy.ValueChanged.RemoveListener(EnergyValueChanged);
        GoldBars.ValueChanged.RemoveListener(GoldBarsValueChanged);
    }

    void SetUpUI()
    {
        goldBars.text = GoldBars.Current.ToString();
        energy.text = Energy.Current.ToString();
        // A full refill needs energy below 5, while the unlimited options also allow exactly 5, as
        // long as unlimited energy is not already running.
        fullRefilButton.interactable = Energy.Current < 5;
        infiniteEnergy3HButton.interactable = !Energy.IsUnlimited && Energy.Current <= 5;
        infiniteEnergy6HButton.interactable = !Energy.IsUnlimited && Energy.Current <= 5;
        // These displayed prices are hard-coded separately from the costs in
        // BuyInfiniteEnergyPressed and FullRefillPressed, so changing a price means changing both
        // places.
        fullRefillPrice.text = 20.ToString();
        infiniteEnergy3HPriceText.text = 80.ToString();
        infiniteEnergy6HPriceText.text = 120.ToString();
        infiniteEnergy3HDuration.text = "3H";
        infiniteEnergy6HDuration.text = "6H";
        
        // If energy needs refill
        if (Energy.Current < 5)
        {
            timeLeftHidden = false;
            timeLeftPanel.SetActive(true);
            timeLeftText.text = "Refill in:";
            timeLeftForRefill.text = Energy.TimeStringUntilNextFill;
        }
        else
        {
            timeLeftHidden = true;
            timeLeftText.text = "Full!";
            timeLeftPanel.SetActive(false);
        }
    }

    void Update()
    {

        // If the gamebject needs an update
        if (Energy.Current < 5)
        {
            // Refreshed every frame while energy is below 5 so the countdown keeps moving.
            timeLeftForRefill.text = Energy.TimeStringUntilNextFill;
        }
        else
        {
            if (!timeLeftHidden)
                SetUpUI();
        }
    }



    /// <summary>
    /// Only 3 or 6 hours are accepted; any other value logs an error and spends nothing. On success
    /// it starts unlimited energy and clears the BuyEnergy animator flag. Example: hours 6 with 100
    /// bars fails TrySpend(120) and opens the shop instead.
    /// </summary>
    public void BuyInfiniteEnergyPressed(int hours)
    {
        int goldBarsCost;

        switch (hours)
        {
            case 3:
                goldBarsCost = 80;
                break;
            case 6:
                goldBarsCost = 120;
                break;
            default:
                Debug.LogError("That amount of time is not implemented!");
                return;
        }

        bool enoughGoldBars = GoldBars.TrySpend(goldBarsCost);

        if (enoughGoldBars == false)
        {
            ShopManager.OpenWithSection(ShopSection.GoldBars);

            MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Shop, true);
            return;
        }

        Energy.StartUnlimitedEnergyFromNow(hours);
        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.BuyEnergy, false);
        AnalyticsManager.SendEnergyRefilled(RefillType.InfiniteEnergy, hours);
    }

    void GoldBarsValueChanged(int newValue)
    {
        goldBars.text = newValue.ToString();
        quantitiesBarAnimator.SetTrigger(Strings.AnimatorParameters.GoldBars);
    }

    void EnergyValueChanged(int newValue)
    {
        // Re-checks the button states and countdown against the new energy value before updating
        // the label.
        SetUpUI();
        energy.text = newValue.ToString();
        quantitiesBarAnimator.SetTrigger(Strings.AnimatorParameters.Energy);
    }

   

    public void FullRefillPressed()
    {
        // The popup is hidden before spending, so it closes both when the shop opens and when the
        // refill succeeds.
        gameObject.SetActive(false);
        bool enoughGoldBars = GoldBars.TrySpend(20);

        if (enoughGoldBars == false)
        {
            ShopManager.OpenWithSection(ShopSection.GoldBars);

            MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Shop, true);
            return;
        }

        // Sets energy straight to 5 rather than adding to it.
        Energy.Current = 5;
        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.BuyEnergy, false);
        AnalyticsManager.SendEnergyRefilled(RefillType.GoldBars);

    }

    public void RestorePurchasesPressed()
    {
        // Disables the scene's EventSystem so no UI input is processed during the restore; the
        // callback re-enables it whatever the result.
        EventSystem sys = FindObjectOfType<EventSystem>();
        sys.enabled = false;
        Purchaser.Instance.RestorePurchases((bool result) =>
        {
            sys.enabled = true;
        });

    }
}
