using System;
using UnityEngine;

/// <summary>
/// Energy count lives in the cloud profile. Below full, one energy comes back every FILL_MINUTES
/// since LivesLastAdded; the refill is applied whenever the count is read.
/// </summary>
public static class Energy {
	public const int DEFAULT_AMOUNT = 25;

	/// <summary>
	/// Refills stop here, though gifts, purchases and the default may go above it.
	/// </summary>
	public const int FULL_AMOUNT = 5;

	public const int FILL_MINUTES = 30;

	private static readonly TimeSpan FillTime = TimeSpan.FromMinutes(FILL_MINUTES);

	private static bool _spentSinceGameStarted;

	public static int Current {
		get {
			Fill();
			return CognitoWrapper.LivesCount;
		}

		set {
			int oldValue = CognitoWrapper.LivesCount;

			// Setting the same value raises no events at all.
			if(oldValue != value) {
				// The refill clock starts when energy drops below full.
				if(oldValue >= FULL_AMOUNT && value < FULL_AMOUNT) {
					CognitoWrapper.LivesLastAdded = DateTime.Now;
				}

				if(value < oldValue) {
					_spentSinceGameStarted = true;
				}

				CognitoWrapper.LivesCount = value;

				if(value > oldValue) {
					ValueIncreased.Invoke();
				}

				ValueChanged.Invoke(value);
			}
		}
	}

	public static ValueChangedEvent ValueChanged = new ValueChangedEvent();

	public static UnityEngine.Events.UnityEvent ValueIncreased = new UnityEngine.Events.UnityEvent();

	public static bool IsUnlimited {
		get { return CognitoWrapper.IsEnergyUnlimited; }
	}

	/// <summary>
	/// Whether energy was spent between the previous game start and this one, i.e. on entering it.
	/// </summary>
	public static bool DidSpendEnergyInThisGame { get; private set; }

	public static void GameStarted() {
		DidSpendEnergyInThisGame = _spentSinceGameStarted;
		_spentSinceGameStarted = false;
	}

	/// <summary>
	/// Minutes and seconds until the next energy comes back, e.g. "07:45".
	/// </summary>
	public static string TimeStringUntilNextFill {
		get {
			Fill();
			TimeSpan left = FillTime - (DateTime.Now - CognitoWrapper.LivesLastAdded);
			return string.Format("{0:00}:{1:00}", (int)left.TotalMinutes, left.Seconds);
		}
	}

	public static void StartUnlimitedEnergyFromNow(int hours) {
		CognitoWrapper.SetEnergyUnlimited(DateTime.Now.AddHours(hours));
		ValueChanged.Invoke(Current);
	}

	/// <summary>
	/// Writes the default without raising any change events.
	/// </summary>
	public static void Reset() {
		CognitoWrapper.SetLivesSilently(DEFAULT_AMOUNT);
	}

	/// <summary>
	/// Adds one energy per whole fill time passed, up to full, and moves LivesLastAdded on by the
	/// time used, so a partly passed fill time carries over.
	/// </summary>
	private static void Fill() {
		int current = CognitoWrapper.LivesCount;
		if(current >= FULL_AMOUNT) {
			return;
		}

		long fills = (DateTime.Now - CognitoWrapper.LivesLastAdded).Ticks / FillTime.Ticks;
		if(fills <= 0) {
			return;
		}

		CognitoWrapper.LivesLastAdded = CognitoWrapper.LivesLastAdded.AddTicks(fills * FillTime.Ticks);
		Current = (int)Math.Min(FULL_AMOUNT, current + fills);
	}
}
