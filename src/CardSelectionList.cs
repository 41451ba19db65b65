/*
 * Specializes the list control for cards. It accepts CardAsset or CardQuantity collections as data
 * and passes its showDescription flag to every renderer. It also re-raises the base selection
 * callbacks as UnityEvents that carry the card renderer.
 */
using System.Collections.Generic;
using Assets.TowarIO.Scripts.Cards;
using UnityEngine;

public class CardSelectionList : ListControlBase
{
	[SerializeField] protected bool showDescription;
	[SerializeField] private CardSelectionListItemRendererEvent selectedCardEvent = new CardSelectionListItemRendererEvent();
	[SerializeField] private CardSelectionListItemRendererEvent deselectedCardEvent = new CardSelectionListItemRendererEvent();

	public CardSelectionListItemRendererEvent SelectedCardEvent => selectedCardEvent;

	public CardSelectionListItemRendererEvent DeselectedCardEvent => deselectedCardEvent;

	/// <summary>
	/// Set the list of displayed cards to a collection of CardAsset instances
	/// </summary>
	/// <param name="cards"></param>
	public void SetCards(ICollection<CardAsset> cards)
	{
		List<object> data = new List<object>();
		foreach (CardAsset card in cards)
		{
			data.Add(card);
		}
        
		Data = data;
		// The flag is applied after Data is set, so the renderers present after the assignment
		// receive it.
		ShowDescription = showDescription;
	}

	/// <summary>
	/// Set the list of displayed cards to a collection of CardQuantity instances
	/// </summary>
	/// <param name="cards"></param>
	public void SetCards(ICollection<CardQuantity> cards)
	{
		List<object> data = new List<object>(cards.Count);
		foreach (CardQuantity card in cards)
		{
			data.Add(card);
		}
        
		Data = data;
		ShowDescription = showDescription;
	}

	protected override void onSelectedItem(ListItemRendererBase item)
	{
		base.onSelectedItem(item);
        
		CardSelectionListItemRenderer cardRenderer = item as CardSelectionListItemRenderer;
		// The selected event is invoked with the result of the as-cast. The deselected event fires
		// only when the cast succeeds.
		selectedCardEvent.Invoke(cardRenderer);
	}
    
	protected override void onDeselectedItem(ListItemRendererBase item)
	{
		base.onDeselectedItem(item);

		CardSelectionListItemRenderer cardRenderer = item as CardSelectionListItemRenderer;
		if (cardRenderer != null)
		{
			deselectedCardEvent.Invoke(cardRenderer);
		}
	}

	public bool ShowDescription
	{
		get => showDescription;
		set
		{
			showDescription = value;
			
			// Renderers may not exist yet. The loop treats every renderer as a card renderer.
			if (renderers != null)
			{
				foreach(ListItemRendererBase item in renderers)
				{
					(item as CardSelectionListItemRenderer).ShowDescription = showDescription;
				}
			}
		}
	}
}

/// <summary>
/// A concrete subclass of the generic UnityEvent, so Unity can serialize it and expose it in the
/// inspector.
/// </summary>
[System.Serializable]
public class CardSelectionListItemRendererEvent : UnityEngine.Events.UnityEvent<CardSelectionListItemRenderer>
{
}
