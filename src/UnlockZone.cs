/*
 * Fills the zone-unlock panel for the active gate each time it is enabled, and lets the player buy
 * the unlock with gold bars. Only one of the three status panels is shown, together with either
 * the normal unlock button, the gold bar button or neither. Buying spends a fixed 112 gold bars;
 * if that fails, the shop opens at its gold bar section instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using TMPro;

public class UnlockZone : MonoBehaviour {

	public GameObject notEnoughStars;
	public GameObject notAllLevelsPassed;
	public GameObject conditionsFulfilled;
	public TextMeshProUGUI numberOfStars;
	public Button unlockButton;
	[FormerlySerializedAs("unlockWithDiamondsButton")]
	public Button unlockWithGoldBarsButton;
	[FormerlySerializedAs("unlockWithDiamondsText")]
	public TextMeshProUGUI unlockWithGoldBarsText;

	void OnEnable() {
		unlockWithGoldBarsText.text = 112.ToString();
		// The level check wins over the star check; when both requirements are met, the fulfilled
		// panel and the unlock button are shown.
		if (Area.WasLevelRequirementMet(Gate.Active.Area) == false) {
			notAllLevelsPassed.SetActive(true);
			notEnoughStars.SetActive(false);
			conditionsFulfilled.SetActive(false);
			unlockButton.gameObject.SetActive(false);
			unlockWithGoldBarsButton.gameObject.SetActive(false);
		} else if (Area.WasStarRequirementMet(Gate.Active.Area) == false) {
			notEnoughStars.SetActive(true);
			notAllLevelsPassed.SetActive(false);
			conditionsFulfilled.SetActive(false);
			// Shows the stars still missing: with 30 required and 22 earned, the text reads 8.
			numberOfStars.text = (Area.Info.RequiredStars[Gate.Active.Area] - Stars.Total).ToString();
			// Only a star shortfall offers the gold bar purchase; missing levels cannot be bought
			// past.
			unlockWithGoldBarsButton.gameObject.SetActive(true);
			unlockButton.gameObject.SetActive(false);
		} else {
			conditionsFulfilled.SetActive(true);
			notEnoughStars.SetActive(false);
			notAllLevelsPassed.SetActive(false);
			unlockButton.gameObject.SetActive(true);
			unlockWithGoldBarsButton.gameObject.SetActive(false);
		}

		Gate.Active.TapIndicatorShown = false;
	}

	public void UnlockWithGoldBars() {
		// If the spend fails, nothing is unlocked, and the map UI animator switches to the shop.
		if (!GoldBars.TrySpend(112)) {
			ShopManager.OpenWithSection(ShopSection.GoldBars);
			MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Shop, true);
			return;
		}
		// On success, the panel's animator flag is cleared before the gate is triggered.
		MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.UnlockZone, false);
		Gate.Active.Trigger(true);
	}

}
