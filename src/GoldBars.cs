using UnityEngine;

/// <summary>
/// Gold bar count lives in the cloud profile; this class only raises events around changes to it.
/// </summary>
public static class GoldBars {
	public const int DEFAULT_AMOUNT = 30;

	public static int Current {
		get {
			return CognitoWrapper.GoldBarsCount;
		}

		set {
			// Setting the same value raises no events at all.
			if(CognitoWrapper.GoldBarsCount != value) {
				int oldValue = CognitoWrapper.GoldBarsCount;
				CognitoWrapper.GoldBarsCount = value;

				if(value > oldValue) {
					ValueIncreased.Invoke();
				}

				ValueChanged.Invoke(value);
			}
		}
	}

	public static ValueChangedEvent ValueChanged = new ValueChangedEvent();

	public static UnityEngine.Events.UnityEvent ValueIncreased = new UnityEngine.Events.UnityEvent();

	/// <summary>
	/// Spends only when the whole amount is there; otherwise nothing changes.
	/// </summary>
	public static bool TrySpend(int amount) {
		if(Current < amount) {
			return false;
		}

		Current -= amount;
		return true;
	}

	/// <summary>
	/// Writes the default without raising any change events.
	/// </summary>
	public static void Reset() {
		CognitoWrapper.SetGoldBarsSilently(DEFAULT_AMOUNT);
	}
}
