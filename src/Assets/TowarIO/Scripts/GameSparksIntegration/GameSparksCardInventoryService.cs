/*
 * Keeps a local copy of the player's card counts, per-rarity totals and unopened pack count,
 * synced with GameSparks. Refresh rebuilds all of it from the account details, OpenPack and
 * AddPurchasedPacks apply server replies directly, and SpendCard re-runs Refresh after the server
 * consumes a card. Server short codes use underscores where card name keys use hyphens, so each
 * path converts between them. Listeners are told through the refreshed, pack-opened and
 * packs-changed events after local state is updated.
 */
using System;
using System.Collections.Generic;
using Assets.TowarIO.Scripts.Cards;
using Assets.TowarIO.Scripts.Data;
using GameSparks.Api.Responses;
using GameSparks.Core;
using GameSparks.Api.Requests;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

namespace Assets.TowarIO.Scripts.GameSparksIntegration
{
	/// <summary>
	/// Manages a player's inventory of cards in GameSparks.
	/// </summary>
	public class GameSparksCardInventoryService : MonoBehaviour, ICardInventory, IService
	{
		[SerializeField]
		private CardService cardService;

		[SerializeField]
		private UnityEvent refreshedEvent = new UnityEvent();
		[SerializeField]
		protected StringEvent dailyPackReceivedEvent = new StringEvent();
		[SerializeField]
		protected CardCollectionEvent packOpenedEvent = new CardCollectionEvent();
		[SerializeField]
		protected UnityEvent packsOwnedChangeEvent = new UnityEvent();
		[SerializeField]
		private IServiceEvent destroyedEvent = new IServiceEvent();

		private Dictionary<CardAsset, int> inventory = new Dictionary<CardAsset, int>();
		private Dictionary<CardRarityAsset, int> rarityCounts = new Dictionary<CardRarityAsset, int>();
		private int packsOwned;

		public UnityEvent RefreshedEvent { get { return refreshedEvent; } }

		public StringEvent DailyPackReceivedEvent { get { return dailyPackReceivedEvent; } }

		public CardCollectionEvent PackOpenedEvent { get { return packOpenedEvent; } }

		public UnityEvent PacksOwnedChangeEvent { get { return packsOwnedChangeEvent; } }

		public IServiceEvent DestroyedEvent { get { return destroyedEvent; } }

		private void OnDestroy()
		{
			destroyedEvent.Invoke(this);
		}

		/// <summary>
		/// Only the first ICardInventory registers; a duplicate removes just this component, not
		/// its GameObject.
		/// </summary>
		void Awake()
		{
			if (ServiceLocator.Get<ICardInventory>() != null)
			{
				Destroy(this);
				return;
			}

			ServiceLocator.Add<ICardInventory>(this, false);
		}

		public void Refresh()
		{
			// Nothing is requested while not authenticated, and local state stays as it is.
			if (GS.Authenticated)
			{
				new AccountDetailsRequest()
					.Send(response =>
					      {
						      // On error the previous inventory stays in place and no events fire.
						      if (response.HasErrors)
						      {
							      Debug.LogError("Error loading account details: " + response.Errors.JSON);
							      showError(Localization.Get("error-loading-account-details"));
							      return;
						      }

						      // inventory and rarityCounts are rebuilt from scratch, so a card
						      // absent from the response is no longer owned.
						      inventory.Clear();
						      rarityCounts.Clear();

						      if (Debug.isDebugBuild)
							      Debug.Log("Received card inventory from GameSparks");

						      try
						      {
							      foreach (var kvp in response.VirtualGoods.BaseData)
							      {
								      if (kvp.Key == "card_packs")
								      {
									      // The card_packs entry is the pack count, not a card.
									      // Values arrive boxed as double, so they are unboxed as
									      // double and truncated, e.g. 3.0 becomes 3.
									      packsOwned = (int)(double)kvp.Value;
									      continue;
								      }
								      else if (kvp.Key.StartsWith("card_pack")) continue;
									      
								      // A short code such as "a_b" becomes the name key "a-b";
								      // keys CardService doesn't know are logged and skipped.
								      string cardID = kvp.Key.Replace('_', '-');
								      CardAsset card = cardService.GetCard(cardID);
								      if (card == null)
								      {
									      Debug.LogError("Couldn't find a card for key " + cardID);
									      continue;
								      }
								      if (card.Rarity == null)
									      Debug.LogError("Card " + card.name + " has no rarity");
								      inventory[card] = (int)(double)kvp.Value;
								      int rarityCount;
								      rarityCounts.TryGetValue(card.Rarity, out rarityCount);
								      rarityCounts[card.Rarity] = rarityCount + (int) (double) kvp.Value;
							      }
						      }
						      catch (Exception e)
						      {
							      // A parse failure keeps whatever was read so far, and the events
							      // below still fire.
							      Debug.LogError("An error occurred when parsing cards: " + e);
						      }

						      // Only an explicit true fires the daily pack event; null or false
						      // does nothing.
						      bool? receivedCards = response.ScriptData.GetBoolean("receivedLoginCards");
						      if (receivedCards != null && (bool)receivedCards)
							      dailyPackReceivedEvent.Invoke(Localization.Get("daily-reward-login"));

						      packsOwnedChangeEvent.Invoke();
						      refreshedEvent.Invoke();
					      });
			}
		}

		/// <summary>
		/// Sends the Google Play receipt's signature and signed data to GameSparks; the callback
		/// gets the product only on success or on verification error 5.
		/// </summary>
		public void AddPurchasedPacks(Product product, UnityAction<Product> callback)
		{
			if (Debug.isDebugBuild)
				Debug.Log("AddPurchasedPacks: " + product.definition.id + ", " + product.transactionID + ", " + product.receipt);

			GooglePurchaseData gpd = new GooglePurchaseData(product.receipt);

			new GooglePlayBuyGoodsRequest()
				.SetSignature(gpd.inAppDataSignature)
				.SetSignedData(gpd.inAppPurchaseData)
				.Send(response =>
				      {
					      if (response.HasErrors)
					      {
						      int? verificationErr = response.Errors.GetInt("verificationError");
						      // Error 5 is checked three ways: as an int, as a string and in the
						      // raw JSON. It is handled like success but leaves packsOwned
						      // unchanged.
						      if (verificationErr == 5 || response.Errors.GetString("verificationError") == "5" ||
						          response.Errors.JSON.Contains("\"verificationError\":\"5\""))
						      {
							      packsOwnedChangeEvent.Invoke();
							      callback.Invoke(product);
						      }
						      else
						      {
							      Debug.LogError("Failed to create card pack: " + response.Errors.JSON);
							      // Any other error shows a dialog, and the callback is not
							      // invoked.
							      showError( Localization.Get("error-applying-purchase") + " " + response.Errors.JSON);
						      }
						      return;
					      }

					      // The server's pack count replaces the local one; a missing value gives
					      // 0.
					      packsOwned = response.ScriptData.GetInt("card_packs") ?? 0;

					      if (Debug.isDebugBuild)
						      Debug.Log("Card pack(s) created. New count: " + packsOwned);

					      packsOwnedChangeEvent.Invoke();
					      callback.Invoke(product);
				      });
		}

		/// <summary>
		/// Turns the name key back into a short code, e.g. "a-b" into "a_b".
		/// </summary>
		public void SpendCard(CardAsset card, int quantity = 1)
		{
			new ConsumeVirtualGoodRequest()
				.SetShortCode(card.NameKey.Replace('-', '_'))
				.SetQuantity(quantity)
				.SetDurable(true)
				.Send(response =>
				      {
					      if (response.HasErrors)
					      {
							  Debug.LogError("Error spending card: " + response.Errors.JSON);
							  showNetworkError();
					      }
					      // Runs even after an error, so local state is resynced from the server
					      // either way.
					      Refresh();
				      });
		}

		public void OpenPack()
		{
			// Checks the local pack count, so no request is sent while it is 0 or below.
			if (packsOwned <= 0) return;

			new LogEventRequest()
				.SetEventKey("open_card_pack")
				.SetDurable(false)
				.Send(response =>
				      {
					      if (response.HasErrors)
					      {
						      Debug.LogError("Failed to open card pack: " + response.Errors.JSON);
						      showNetworkError();
						      return;
					      }

					      if (Debug.isDebugBuild) Debug.Log("Card pack opened");

					      List<string> cardIDs = response.ScriptData.GetStringList("cards");
					      // parseNewCards fires PackOpenedEvent before packsOwned is updated and
					      // before the packs and refreshed events.
					      parseNewCards(cardIDs);
					      packsOwned = response.ScriptData.GetInt("card_packs") ?? 0;

					      packsOwnedChangeEvent.Invoke();
					      refreshedEvent.Invoke();
				      });
		}

		/// <summary>
		/// Returns the live dictionary, which the next Refresh clears and refills.
		/// </summary>
		public IDictionary<CardRarityAsset, int> GetCardRarityCounts()
		{
			return rarityCounts;
		}

		/// <summary>
		/// Builds a new list of snapshots; changing them does not change inventory.
		/// </summary>
		public ICollection<CardQuantity> GetOwnedCards()
		{
			var list = new List<CardQuantity>();
			foreach (var kvp in inventory)
			{
				list.Add(new CardQuantity(kvp.Key, kvp.Value));
			}
			return list;
		}

		public int GetNumberOwned(CardAsset card)
		{
			int number = 0;
			inventory.TryGetValue(card, out number);
			return number;
		}

		public int GetNumberOwned(CardRarityAsset rarity)
		{
			int number = 0;
			rarityCounts.TryGetValue(rarity, out number);
			return number;
		}

		public int PacksOwned { get { return packsOwned; } }

		/// <summary>
		/// Each ID adds one to its card and its rarity, so a repeated ID counts twice: ["x_y",
		/// "x_y"] raises x-y by 2. The logged number is the count before the increment.
		/// </summary>
		private void parseNewCards(List<string> cardIDs)
		{
			List<CardAsset> newCards = new List<CardAsset>();

			for (int i = 0; i < cardIDs.Count; i++)
			{
				string cardID = cardIDs[i].Replace('_', '-');
				CardAsset card = cardService.GetCard(cardID);

				newCards.Add(card);

				int quantity = 0;
				inventory.TryGetValue(card, out quantity);
				inventory[card] = quantity + 1;
				int rarityCount;
				rarityCounts.TryGetValue(card.Rarity, out rarityCount);
				rarityCounts[card.Rarity] = rarityCount + 1;

				if (Debug.isDebugBuild) Debug.Log(cardID + ": " + quantity);
			}

			packOpenedEvent.Invoke(newCards);
		}

		private void showNetworkError()
		{
			showError(Localization.Get("check-internet"));
		}

		private void showError(string message)
		{
			string title = Localization.Get("error");
			// Shows a dialog with the localized error title and an OK button.
			DialogManager.Instance.ShowGenericDialog(title, message, "OK");
		}
	}
}
