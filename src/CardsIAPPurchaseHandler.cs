/*
 * Receives completed in-app purchases and passes card-pack products to the card inventory. When
 * the inventory reports the packs added, the purchase is confirmed with the store, the
 * purchased-pack flag is set, and PurchaseConfirmedEvent is raised for listeners such as the buy
 * panel.
 */
using System;
using Assets.TowarIO.Scripts.Cards;
using Telsafen.Kepler.Client.Storage;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

[Serializable]
public class ProductEvent : UnityEvent<Product>
{}

public class CardsIAPPurchaseHandler : MonoBehaviour
{
    public ProductEvent PurchaseConfirmedEvent
    {
        get { return purchaseConfirmedEvent; }
    }
    
    [SerializeField]
    protected ProductEvent purchaseConfirmedEvent = new ProductEvent();

    private ICardInventory cardInventory;

    
    protected void Start()
    {
        cardInventory = ServiceLocator.Get<ICardInventory>();
    }
    

    public void OnPurchaseCardPackComplete(Product product)
    {
        // Products whose id lacks "card_pack" are neither added nor confirmed here.
        if (product.definition.id.Contains("card_pack"))
        {
            // Parse the purchased packs and add the cards within to the inventory
            cardInventory.AddPurchasedPacks(product, onPacksAddedToInventory);
        }
    }

    
    // ------- Private methods -------
    
    private void onPacksAddedToInventory(Product product)
    {
        // Confirmation happens only in the inventory callback, so the store keeps the purchase
        // pending until the packs have been added.
        CodelessIAPStoreListener.Instance.StoreController.ConfirmPendingPurchase(product);
        GameplayStorage.HasPurchasedACardPack = true;
        purchaseConfirmedEvent.Invoke(product);
    }
}
