/*
 * Serializable receipt record: store, transaction ID and payload strings.
 */
using System;

namespace Assets.TowarIO.Scripts.Data
{
	[Serializable]
	public class IOSReceiptData
	{
		public string Store;
		public string TransactionID;
		public string Payload;
	}
}
