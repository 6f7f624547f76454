/*
 * Keeps the time-stop count in CognitoWrapper and raises increase, decrease and change events when
 * Current is assigned.
 */
using UnityEngine;

public class TimeStop {
	public const int DEFAULT_AMOUNT = 3;

	public static int Current {
		get {
			return CognitoWrapper.TimeStopsCount;
		}

		set {
			// There is no equality guard, so assigning the stored value still writes it and raises
			// ValueChanged. The direction events compare against the count before it is
			// overwritten.
			if(value > CognitoWrapper.TimeStopsCount) {
				ValueIncreased.Invoke();
			} else if(value < CognitoWrapper.TimeStopsCount) {
				ValueDecreased.Invoke();
			}

			CognitoWrapper.TimeStopsCount = value;
			ValueChanged.Invoke(value);
		}
	}

	public static ValueChangedEvent ValueChanged = new ValueChangedEvent();

	public static UnityEngine.Events.UnityEvent ValueIncreased = new UnityEngine.Events.UnityEvent();

	public static UnityEngine.Events.UnityEvent ValueDecreased = new UnityEngine.Events.UnityEvent();


	public static void Reset() {
		CognitoWrapper.SetTimeStopsSilently(DEFAULT_AMOUNT);
	}
}
