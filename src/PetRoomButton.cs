/*
 * Drives one pet's shop entry in the mansion, choosing between a buy button and a use toggle based
 * on ownership. Buying spends gold bars or opens the gold-bar shop. The use toggle writes the
 * selected pet to the prefabs asset, the shared currentlyUsedPet value and PlayerPrefs. A bundle
 * purchase event switches every listening button to its owned state.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using TMPro;
using UnityEngine.EventSystems;

public class PetRoomButton : MonoBehaviour
{
    /// <summary>
    /// This PlayerPrefs key stores the enum name of the selected pet, or "None".
    /// </summary>
    public const string PP_USED_PET = "CurrentlyUsedPet";

    public FENVOZOToggleGroup toggleGroup;

    [Space]
    public PetType type;
    public int price;
    public AllPrefabs prefabs;

    [Space]
    public TextMeshProUGUI priceText;
    public Button buyButton;
    public Toggle useToggle;

    EventSystem eventSystem;

    /// <summary>
    /// Once every pet is owned, each entry shows its use toggle, and the bundle entry hides its
    /// whole parent.
    /// </summary>
    void OnEnable()
    {
        if (CognitoWrapper.AreAllPetsOwned())
        {
            buyButton.gameObject.SetActive(false);
            useToggle.gameObject.SetActive(true);

            if (type == PetType.Bundle)
            {
                transform.parent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The toggle joins the group before its saved state is restored. Only the button whose type
    /// name matches the stored string starts switched on.
    /// </summary>
    void Start()
    {
        Purchaser.Instance.PetBundlePurchased.AddListener(OnPetBundlePurchased);

        eventSystem = FindObjectOfType<EventSystem>();

        if (CognitoWrapper.IsPetOwned(type))
        {
            buyButton.gameObject.SetActive(false);
            useToggle.gameObject.SetActive(true);
        }
        else
        {
            buyButton.gameObject.SetActive(true);
            useToggle.gameObject.SetActive(false);
        }

        // The cat entry keeps whatever price text it already has.
        if (type != PetType.Cat)
            priceText.text = price.ToString();

        toggleGroup.AddToggle(useToggle);

        if (PlayerPrefs.GetString(PP_USED_PET, String.Empty).Equals(type.ToString()))
        {
            useToggle.isOn = true;
        }
    }

    public void CatButton()
    {
        MansionReferences.Instance.petPopup.SetActive(true);
    }

    public void BuyPet()
    {
        // With enough gold bars the price is deducted, so a price of 50 with 80 bars leaves 30
        // bars and marks the pet owned. Otherwise the shop opens on the gold-bar section and the
        // gold-bar display hides.
        if (GoldBars.Current >= price)
        {
            GoldBars.Current -= price;
            CognitoWrapper.SetPetOwned(type);
            buyButton.gameObject.SetActive(false);
            useToggle.gameObject.SetActive(true);

            AnalyticsManager.SendPetBought(type);
        }
        else
        {
            ShopManager.OpenWithSection(ShopSection.GoldBars);
            MansionReferences.Instance.goldBarsAnimator.SetTrigger(Strings.AnimatorParameters.Hide);
            MansionReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Shop, true);
        }
    }

    private PurchaseProcessingResult OnPurchaseSuccessfull()
    {
        buyButton.gameObject.SetActive(false);
        useToggle.gameObject.SetActive(true);

        eventSystem.enabled = true;

        if (type == PetType.Bundle)
        {
            useToggle.gameObject.SetActive(false);
        }

        return PurchaseProcessingResult.Complete;
    }

    private void OnPurchaseFailed(PurchaseFailureReason reason)
    {
        Debug.Log("Pet purchase failed! Reason: " + reason.ToString());

        eventSystem.enabled = true;
    }

    private void OnPetBundlePurchased()
    {
        // The listener is removed first, so each button reacts to at most one bundle event.
        Purchaser.Instance.PetBundlePurchased.RemoveListener(OnPetBundlePurchased);

        buyButton.gameObject.SetActive(false);
        useToggle.gameObject.SetActive(true);

        AnalyticsManager.SendPetBought(type);
    }

    /// <summary>
    /// Switching on stores this type, and switching off stores None, in all three places at once.
    /// </summary>
    public void UsePet()
    {
        if (useToggle.isOn)
        {
            prefabs.pet = type;

            MansionReferences.Instance.currentlyUsedPet.Value = type;

            PlayerPrefs.SetString(PP_USED_PET, type.ToString());
        }
        else
        {
            prefabs.pet = PetType.None;

            MansionReferences.Instance.currentlyUsedPet.Value = PetType.None;

            PlayerPrefs.SetString(PP_USED_PET, PetType.None.ToString());
        }
    }

    /// <summary>
    /// The toggle of the pet currently in use is made non-interactable, and every other toggle
    /// stays clickable.
    /// </summary>
    public void OnUsedPetChanged()
    {
        if (MansionReferences.Instance.currentlyUsedPet.Value == type)
        {
            useToggle.interactable = false;
        }
        else
        {
            useToggle.interactable = true;
        }
    }
}
