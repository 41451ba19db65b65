/*
 * Shows the number of card packs owned in a TMP text and updates it whenever the inventory raises
 * its pack-count change event.
 */
using Assets.TowarIO.Scripts.Cards;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TMP_Text))]
public class CardPacksOwnedText : MonoBehaviour
{
	[SerializeField] private bool showX;
	
	private ICardInventory cardInventory;
	private TMP_Text text;

	private void Start()
	{
		cardInventory = ServiceLocator.Get<ICardInventory>();
		cardInventory.PacksOwnedChangeEvent.AddListener(refresh);

		text = GetComponent<TMP_Text>();
		
		refresh();
	}

	private void refresh()
	{
		string value = cardInventory.PacksOwned.ToString();
		if (showX)
		{
			// Prefixes an x at two-thirds of the font size, so a size 36 font gives size 23.
			value = $"<size={(int)(text.fontSize * 0.66)}>x</size>{value}";
		}
		
		text.text = value;
	}

	private void OnDestroy()
	{
		if (cardInventory != null)
		{
			cardInventory.PacksOwnedChangeEvent.RemoveListener(refresh);
		}
	}
}
