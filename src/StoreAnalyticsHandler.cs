/*
 * At scene start, connects every active IAPButton to analytics. A completed purchase is reported
 * as an IAP transaction with its price, store ID and transaction ID. A failed one is sent as a
 * custom event carrying the product and the reason.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;

public class StoreAnalyticsHandler : MonoBehaviour
{
	void Start()
	{
		// Only buttons that exist and are active when Start runs are found; buttons created later
		// get no listeners.
		List<IAPButton> buttons = new List<IAPButton>(FindObjectsOfType<IAPButton>());
		foreach(IAPButton button in buttons)
		{
			button.GetComponent<Button>().onClick.AddListener(onClickIAPButton);
			button.onPurchaseComplete.AddListener(onPurchaseComplete);
			button.onPurchaseFailed.AddListener(onPurchaseFailed);
		}
	}

	void onPurchaseComplete(Product product)
	{
		AnalyticsEvent.IAPTransaction("store", (float)product.metadata.localizedPrice, product.definition.storeSpecificId, null, null, product.transactionID);
	}

	void onPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		AnalyticsEvent.Custom("purchaseFailed", new Dictionary<string, object>(){
			{"product", product.definition.storeSpecificId},
			{"reason", reason.ToString()}
		});	
	}

	void onClickIAPButton()
	{
		
	}
}
