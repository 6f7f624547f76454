// Stands in for the devtodev analytics SDK (DevToDev): logs each event on one line and sends nothing.
using System.Collections.Generic;
using UnityEngine;

namespace DevToDev
{
	public enum AccrualType { Earned, Purchased }

	public class CustomEventParams
	{
		readonly List<string> _params = new List<string>();

		public void AddParam(string key, string value) { _params.Add(key + "=" + value); }
		public void AddParam(string key, int value) { _params.Add(key + "=" + value); }
		public override string ToString() { return string.Join(", ", _params); }
	}

	public static class Analytics
	{
		public static void CustomEvent(string eventName) { Log(eventName); }
		public static void CustomEvent(string eventName, CustomEventParams eventParams) { Log(eventName + " " + eventParams); }
		public static void RealPayment(string transactionId, float inAppPrice, string inAppName, string inAppCurrencyISOCode) { Log("real payment " + transactionId + " " + inAppPrice + " " + inAppName + " " + inAppCurrencyISOCode); }
		public static void CurrencyAccrual(int amount, string currencyName, AccrualType accrualType) { Log("currency accrual " + amount + " " + currencyName + " " + accrualType); }
		public static void InAppPurchase(string purchaseId, string purchaseType, int purchaseAmount, int purchasePrice, string purchaseCurrency) { Log("in-app purchase " + purchaseId + " " + purchaseType + " " + purchaseAmount + " " + purchasePrice + " " + purchaseCurrency); }

		static void Log(string text) { Debug.Log("DevToDev: " + text); }
	}
}
