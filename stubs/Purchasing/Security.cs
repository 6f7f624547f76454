// Stands in for the Unity IAP package's receipt validation (UnityEngine.Purchasing.Security): no key, so every receipt is rejected.
using System;

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message) { }
	}

	public interface IPurchaseReceipt
	{
		string productID { get; }
		string transactionID { get; }
	}

	/// <summary>The obfuscated store key that the IAP tools generate; none was generated.</summary>
	public static class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }

	/// <summary>The obfuscated Apple root certificate that the IAP tools generate; none was generated.</summary>
	public static class AppleTangle { public static byte[] Data() { return new byte[0]; } }

	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

		/// <summary>With no key to check a signature against, no receipt is valid.</summary>
		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			throw new IAPSecurityException("No store key: the receipt can't be validated");
		}
	}
}
