/*
 * Keeps the hint count in CognitoWrapper and raises events when it is changed through Current;
 * Reset writes the default directly, so none of the three events fire from it.
 */
using UnityEngine;

public static class Hints {
	public const int DEFAULT_AMOUNT = 3;

	public static int Current {
		get {
			return CognitoWrapper.HintsCount;
		}

		set {
			// Assigning the stored value does nothing; otherwise the direction event fires before
			// ValueChanged, e.g. going from 3 to 2 raises ValueDecreased and then ValueChanged(2).
			if(CognitoWrapper.HintsCount != value) {
				int oldValue = CognitoWrapper.HintsCount;
				CognitoWrapper.HintsCount = value;

				if(value > oldValue) {
					ValueIncreased.Invoke();
				} else if(value < oldValue) {
					ValueDecreased.Invoke();
				}

				ValueChanged.Invoke(value);
			}
		}
	}

	public static ValueChangedEvent ValueChanged = new ValueChangedEvent();

	public static UnityEngine.Events.UnityEvent ValueIncreased = new UnityEngine.Events.UnityEvent();

	public static UnityEngine.Events.UnityEvent ValueDecreased = new UnityEngine.Events.UnityEvent();


	public static void Reset() {
		CognitoWrapper.SetHintsSilently(DEFAULT_AMOUNT);
	}
}
