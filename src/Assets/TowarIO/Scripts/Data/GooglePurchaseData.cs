using System;
using System.Text.Json;

namespace Assets.TowarIO.Scripts.Data
{
	/// <summary>
	/// Reads a Google Play purchase receipt: the store's outer receipt (see IOSReceiptData) whose
	/// Payload holds the purchase data ("json") and its signature.
	/// </summary>
	public class GooglePurchaseData
	{
		public string inAppPurchaseData;
		public string inAppDataSignature;

		public GooglePurchaseData(string receipt)
		{
			var options = new JsonSerializerOptions { IncludeFields = true };
			IOSReceiptData outer = JsonSerializer.Deserialize<IOSReceiptData>(receipt, options);
			Payload payload = JsonSerializer.Deserialize<Payload>(outer.Payload, options);
			inAppPurchaseData = payload.json;
			inAppDataSignature = payload.signature;
		}

		[Serializable]
		private class Payload
		{
			public string json;
			public string signature;
		}
	}
}
