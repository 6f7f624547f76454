/*
 * Keeps the map side bars in step with the game state. The messages button is clickable only while
 * gifts are pending, and it is disabled on Facebook disconnect. The energy and gold bar labels are
 * filled once start-up succeeds, and a gold bar animation plays on every gold change. Because
 * these events are static, the handlers added in Start are removed in OnDestroy.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapSideBars : MonoBehaviour
{
    public Button messagesButton;
    public TextMeshProUGUI energyAmount;
    public TextMeshProUGUI goldBarsAmount;

    private void Start()
    {
        GoldBars.ValueChanged.AddListener(PlayGoldBarAnimation);
        // The button starts disabled, and only ToggleMessagesButton can enable it.
        messagesButton.interactable = false;
        DynamoDBWrapper.GiftsLoaded.AddListener(ToggleMessagesButton);

        AmazonManager.FacebookManager.Disconnected.AddListener(DisableMessagesButton);

        AmazonManager.StartUpCompleted.AddListener(SetAmounts);

        // Gifts may have loaded before this Start ran, in which case GiftsLoaded has already
        // fired, so the current list is checked once here.
        if (DynamoDBWrapper.PendingGifts.Count > 0)
        {
            ToggleMessagesButton();
        }
    }

    private void OnDestroy()
    {
        GoldBars.ValueChanged.RemoveListener(PlayGoldBarAnimation);
        DynamoDBWrapper.GiftsLoaded.RemoveListener(ToggleMessagesButton);
        AmazonManager.FacebookManager.Disconnected.RemoveListener(DisableMessagesButton);
        AmazonManager.StartUpCompleted.RemoveListener(SetAmounts);
    }

    private void DisableMessagesButton()
    {
        messagesButton.interactable = false;
    }

    private void SetAmounts(ActionResult result)
    {
        if (result == ActionResult.Success)
        {
            energyAmount.text = Energy.Current.ToString();
            goldBarsAmount.text = GoldBars.Current.ToString();
        }
    }

    private void ToggleMessagesButton()
    {
        messagesButton.interactable = DynamoDBWrapper.PendingGifts.Count > 0;
    }

    /// <summary>
    /// The amount is ignored, so the trigger fires on every change, whether gold goes up or down.
    /// </summary>
    private void PlayGoldBarAnimation(int amount)
    {
        MapReferences.Instance.sideBarsDisplayAnimator.SetTrigger(Strings.AnimatorParameters.GoldBars);
    }

    private void PlayEnergyAnimation(int amount)
    {
        MapReferences.Instance.sideBarsDisplayAnimator.SetTrigger(Strings.AnimatorParameters.Energy);
    }
}
