/*
 * Closes this purchase panel and opens the pack-opening panel when the scene's purchase handler
 * reports a confirmed purchase. The listener added in Start is removed in OnDestroy, so the
 * handler's event stops calling this panel once it is gone.
 */
using UnityEngine.Purchasing;

public class BuyCardPacksPanel : Panel
{
    private CardsIAPPurchaseHandler iapHandler;

    protected override void Start()
    {
        base.Start();
        
        iapHandler = FindObjectOfType<CardsIAPPurchaseHandler>();
        iapHandler.PurchaseConfirmedEvent.AddListener(onPurchaseConfirmed);
    }

    private void onPurchaseConfirmed(Product product)
    {
        PanelManager.Instance.ShowOpenCardPacksPanel();
        Close();
    }

    private void OnDestroy()
    {
        if (iapHandler != null)
        {
            iapHandler.PurchaseConfirmedEvent.RemoveListener(onPurchaseConfirmed);
        }
    }
}
