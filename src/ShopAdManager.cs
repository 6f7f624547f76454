/*
 * Shop row offering a rewarded video ad: each time it is enabled it shows the reward amount and
 * makes the watch button clickable only if the service reports a video ad ready.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopAdManager : MonoBehaviour
{
    [Header("Data And Service")]
    [SerializeField]
    private ShopAdData _data = null;
    [SerializeField]
    private AdProviderService _service = null;

    [Header("UI")]
    [SerializeField]
    private Text _amount = null;
    [SerializeField]
    private Button _watchButton = null;

    private void OnEnable()
    {
        _amount.text = _data.Reward.ToString();
        _watchButton.interactable = _service.IsVideoAdAvailable;
    }

    public void PlayVideoAd()
    {
        _service.PlayVideoAd();
    }

    /// <summary>
    /// Adds the configured reward to the gold bar total without checking whether any ad was
    /// watched.
    /// </summary>
    public void ApplyReward()
    {
        GoldBars.Current += _data.Reward;
    }

    /// <summary>
    /// Public toggles that override the availability state OnEnable set on the button.
    /// </summary>
    public void EnableButton()
    {
        _watchButton.interactable = true;
    }

    public void DisableButton()
    {
        _watchButton.interactable = false;
    }
}
