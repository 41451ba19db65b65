/*
 * Declares the player's card inventory as a service. Events announce refreshes, opened packs and
 * changes to the pack count. The methods count owned cards by card or rarity, open a pack, spend
 * cards, and add packs bought as a store Product, with a callback.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Purchasing;

namespace Assets.TowarIO.Scripts.Cards
{
	/// <summary>
	/// The cards and card packs the player owns.
	/// </summary>
	public interface ICardInventory : IService
	{
		UnityEvent RefreshedEvent { get; }
		CardCollectionEvent PackOpenedEvent { get; }
		UnityEvent PacksOwnedChangeEvent { get; }
		int PacksOwned { get; }

		ICollection<CardQuantity> GetOwnedCards();
		int GetNumberOwned(CardAsset card);
		int GetNumberOwned(CardRarityAsset rarity);
		void OpenPack();
		void SpendCard(CardAsset card, int quantity = 1);
		void AddPurchasedPacks(Product product, UnityAction<Product> callback);
	}
}
