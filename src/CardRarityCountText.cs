/*
 * Shows how many cards of the configured rarity the inventory holds. It updates on both the
 * inventory refresh event and the pack-count change event.
 */
using Assets.TowarIO.Scripts.Cards;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class CardRarityCountText : MonoBehaviour
{
	[SerializeField] private CardRarityAsset rarity;

	private ICardInventory inventory;
	private Text text;

	private void Start()
	{
		text = GetComponent<Text>();
		inventory = ServiceLocator.Get<ICardInventory>();
		inventory.RefreshedEvent.AddListener(refresh);
		inventory.PacksOwnedChangeEvent.AddListener(refresh);

		refresh();
	}

	private void refresh()
	{
		text.text = inventory.GetNumberOwned(rarity).ToString();
	}

	private void OnDestroy()
	{
		// Both listeners added in Start are removed here.
		if (inventory != null)
		{
			inventory.RefreshedEvent.RemoveListener(refresh);
		}
		
		if (inventory != null)
		{
			inventory.PacksOwnedChangeEvent.RemoveListener(refresh);
		}
	}
}
