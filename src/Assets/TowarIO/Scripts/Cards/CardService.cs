/*
 * Loads every card once into static dictionaries keyed by name key and by rarity, then serves
 * lookups and a per-instance list of cards selected for the next battle. The first instance
 * registers with ServiceLocator and survives scene loads; a later one destroys its GameObject in
 * Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.TowarIO.Scripts.Cards
{
	/// <summary>
	/// Loads card assets from Resources folders and allows querying them.
	/// </summary>
	public class CardService : MonoBehaviour, IService
	{
		/// <summary>
		/// Static, so the loaded cards are shared by all instances and init runs only while this is
		/// still null.
		/// </summary>
		protected static Dictionary<string, CardAsset> cards;
		protected static Dictionary<CardRarityAsset, List<CardAsset>> cardsByRarity;
		private List<CardAsset> selectedCards = new List<CardAsset>();

		[SerializeField]
		private IServiceEvent destroyedEvent = new IServiceEvent();
		[SerializeField]
		private CardRarityAsset[] rarities;

		private void OnDestroy()
		{
			destroyedEvent.Invoke(this);
		}

		public IServiceEvent DestroyedEvent { get { return destroyedEvent; } }

		protected void Awake()
		{
			if (ServiceLocator.Get<CardService>() != null)
			{
				Destroy(gameObject);
				return;
			}

			if (cards == null)
				init();

			ServiceLocator.Add(this, true);
			DontDestroyOnLoad(gameObject);
		}

		private void init()
		{
			cards = new Dictionary<string, CardAsset>();
			cardsByRarity = new Dictionary<CardRarityAsset, List<CardAsset>>(this.rarities.Length);
			foreach (CardRarityAsset rarity in rarities)
			{
				var rarityCards = Resources.LoadAll<CardAsset>(rarity.ResourcesPath);
				addCards(rarityCards);
				cardsByRarity[rarity] = new List<CardAsset>(rarityCards);
			}
		}

		private void addCards(CardAsset[] newCards)
		{
			foreach (CardAsset card in newCards)
			{
				// Dictionary.Add throws on a repeated key, so each name key must be unique across
				// all rarity folders.
				cards.Add(card.NameKey, card);
			}
		}

		/// <summary>
		/// Returns null before loading or for an unknown key.
		/// </summary>
		public CardAsset GetCard(string nameKey)
		{
			CardAsset card = null;
			if (cards != null)
				cards.TryGetValue(nameKey, out card);
			return card;
		}

		/// <summary>
		/// Returns a copy; a rarity missing from the serialized array throws KeyNotFoundException.
		/// </summary>
		public ICollection<CardAsset> GetCards(CardRarityAsset rarity)
		{
			return new List<CardAsset>(cardsByRarity[rarity]);
		}

		public void SelectCard(CardAsset card)
		{
			// Throws once CardsPerBattle cards are held; the same card may be added more than
			// once.
			if (selectedCards.Count == GameSettings.CardsPerBattle)
				throw new Exception("You have already selected the maximum number of cards");

			selectedCards.Add(card);
		}

		public void ClearSelectedCards()
		{
			selectedCards.Clear();
		}

		public ICollection<CardAsset> SelectedCards { get { return selectedCards; } }
	}
}
