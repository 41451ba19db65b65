/*
 * Provides the base for card collection screens. Each configured rarity gets its own
 * CardSelectionList, filled from the inventory and rebuilt whenever the inventory raises its
 * refresh event. Subclasses supply selection handling through the abstract SelectCard and
 * DeselectCard.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.TowarIO.Scripts.Cards;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CardSelectionListRarity
{
	public CardRarityAsset rarity;
	public CardSelectionList list;
}

public abstract class CardManagementPanelBase : Panel
{
	[SerializeField] protected CardSelectionListRarity[] lists;

	[SerializeField] protected VerticalLayoutGroup listLayoutGroup;

	// For fullscreen design changes
	[SerializeField] protected ScrollRect scrollView;
	[SerializeField] protected ScrollSnapRect scrollSnap;
	
	/// <summary>
	/// Maps each rarity to its list, built once in Start from the inspector array. A later entry
	/// for the same rarity overwrites an earlier one.
	/// </summary>
	private Dictionary<CardRarityAsset, CardSelectionList> listMap;
	/// <summary>
	/// Owned cards grouped by rarity. The keys stay between refreshes, and only the groups are
	/// emptied.
	/// </summary>
	private Dictionary<CardRarityAsset, ICollection<CardQuantity>> collectionMap;

	private ICardInventory inventory;
	private CardService cardService;

	public abstract void SelectCard(CardSelectionListItemRenderer renderer);

	public abstract void DeselectCard(CardSelectionListItemRenderer renderer);

	protected override void Start()
	{
		base.Start();

		listMap = new Dictionary<CardRarityAsset, CardSelectionList>(lists.Length);
		collectionMap = new Dictionary<CardRarityAsset, ICollection<CardQuantity>>(lists.Length);

		foreach (CardSelectionListRarity rarityList in lists)
		{
			listMap[rarityList.rarity] = rarityList.list;
		}

		// FIXUP: increase padding to work with fullscreen design
		if(Platform.IsFullscreen)
		{
			RectOffset paddingUpdated = listLayoutGroup.padding;
			paddingUpdated.top = 500;
			paddingUpdated.bottom = 560;
			listLayoutGroup.padding = paddingUpdated;
			listLayoutGroup.spacing = 50;
		}

		cardService = ServiceLocator.Get<CardService>();
		inventory = ServiceLocator.Get<ICardInventory>();
		// Subscribed before the first refresh call and removed in OnDestroy.
		inventory.RefreshedEvent.AddListener(refresh);

		refresh();
		
		StartCoroutine(fixScrollPosition());
	}

	private IEnumerator fixScrollPosition()
	{
		// For 5 frames it resets the horizontal position and sets the vertical position to 0.8,
		// near the top. For 25 more frames it reasserts only the vertical value.
		for (int i = 0; i < 5; i++)
		{
			// HACK: weird workaround to make unity update the scroll position
			scrollView.horizontal = true;
			scrollView.horizontalNormalizedPosition = 0;
			scrollView.horizontal = false;
			scrollView.verticalNormalizedPosition = 0.8f;
			yield return null;
		}

		for (int i = 0; i < 25; i++)
		{
			scrollView.verticalNormalizedPosition = 0.8f;
			yield return null;
		}
	}

	protected void refresh()
	{
		foreach (CardSelectionList list in listMap.Values)
		{
			list.ClearList();
		}

		// Emptied groups remain, so a rarity whose cards are all gone gets an empty list below.
		foreach (ICollection<CardQuantity> group in collectionMap.Values)
		{
			group.Clear();
		}

		foreach (CardQuantity cardQuantity in inventory.GetOwnedCards())
		{
			if(!collectionMap.ContainsKey(cardQuantity.Card.Rarity))
			{
				collectionMap[cardQuantity.Card.Rarity] = new List<CardQuantity>();
			}
			collectionMap[cardQuantity.Card.Rarity].Add(cardQuantity);
		}

		// Infinite rarities list every card of that rarity from the card service, whether owned or
		// not. Other rarities list owned quantities, or stay cleared if none have ever been owned.
		foreach (KeyValuePair<CardRarityAsset, CardSelectionList> kvp in listMap)
		{
			if (kvp.Key.Infinite)
			{
				ICollection<CardAsset> cards = cardService.GetCards(kvp.Key);
				kvp.Value.SetCards(cards);
			}
			else if (collectionMap.ContainsKey(kvp.Key))
			{
				kvp.Value.SetCards(collectionMap[kvp.Key]);
			}
		}
	}

	private void OnDestroy()
	{
		if (inventory != null)
		{
			inventory.RefreshedEvent.RemoveListener(refresh);
		}
	}
	
}
