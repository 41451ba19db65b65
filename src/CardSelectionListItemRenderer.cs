/*
 * Draws one card in a list from either a CardAsset or a CardQuantity. It toggles between the icon
 * view and the description view, and can tint the card. It also drives the optional checkmark and
 * quantity widgets. On selection, when a checkmark exists, the background alpha drops to 0.7 and
 * the icon view is forced. Deselection restores full alpha and the stored description mode.
 */
using Assets.TowarIO.Scripts.Cards;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CardSelectionListItemRenderer : ListItemRendererBase
{
	[SerializeField] protected Text cardNameText;
	[SerializeField] protected Text descriptionText;
	[SerializeField] protected Image background;
	[SerializeField] protected Image icon;
	[SerializeField, Tooltip("[Optional] Checkmark displayed when the card is selected")] protected Image checkmark;
	[SerializeField, Tooltip("[Optional] Card back image, displayed while the card is 'face-down'")] protected Image cardBack;
	[SerializeField, Tooltip("[Optional] TMP text field to display the quantity owned of this card, if applicable")] protected TMP_Text quantityText;
	[SerializeField, Tooltip("[Optional] GameObject containing the quantity text and associated graphics, that will be hidden when the quantity is not displayed")] protected GameObject quantityTextContainer;

	protected CardAsset card;
	protected bool showDescription;

	protected override void Awake()
	{
		base.Awake();

		// By default: card should appear unselected, and show name + image.
		if (checkmark != null)
		{
			checkmark.gameObject.SetActive(false);
		}
		// By default the icon shows and the description is hidden.
		descriptionText.gameObject.SetActive(false);
	}

	public void ToggleDescription()
	{
		ShowDescription = !showDescription;
	}

	public override object Data
	{
		get => data;
		set
		{
			data = value;

			// A plain CardAsset shows ∞ for an infinite rarity when a quantity text exists.
			// Otherwise the quantity is cleared and hidden.
			if (value is CardAsset)
			{
				card = value as CardAsset;
				if (quantityText != null && card.Rarity.Infinite)
				{
					quantityText.text = "<size=60>∞</size>";
				}
				else
				{
					HideQuantity();
				}
			}
			else if (value is CardQuantity)
			{
				// A CardQuantity shows its count, or ∞ for an infinite rarity, and reveals the
				// quantity container.
				CardQuantity cardQuantity = (CardQuantity) value;
				card = cardQuantity.Card;
				if (quantityText != null)
				{
					if (card.Rarity.Infinite)
					{
						quantityText.text = "<size=60>∞</size>";
					}
					else
					{
						quantityText.text = cardQuantity.Quantity.ToString();
					}

					if (quantityTextContainer != null)
					{
						quantityTextContainer.SetActive(true);
					}
				}
			}

			// If the value is neither type, card keeps its previous value and the visuals are
			// redrawn from it.
			if (card != null)
			{
				cardNameText.text = Localization.Get(card.NameKey);
				descriptionText.text = Localization.Get(card.DescriptionKey);
				background.sprite = card.Rarity.Image;
				icon.sprite = card.Image;
			}
		}
	}

	public bool ShowDescription
	{
		get => showDescription;

		set
		{
			// The description and the icon are never shown at the same time.
			showDescription = value;
			descriptionText.gameObject.SetActive(value);
			icon.gameObject.SetActive(!value);
		}
	}

	public Color Color
	{
		get => background.color;

		set
		{
			// The tint reaches the background, icon and name, but not the description.
			background.color = value;
			icon.color = value;
			cardNameText.color = value;
		}
	}

	public CardAsset Card => card;

	protected override void onSelected()
	{
		// Show checkmark.
		if (checkmark != null)
		{
			checkmark.gameObject.SetActive(true);
			Color selectedColor = background.color;
			selectedColor.a = 0.7f;
			background.color = selectedColor;
			descriptionText.gameObject.SetActive(false);
			icon.gameObject.SetActive(true);
		}

		base.onSelected();
	}

	protected override void onDeselected()
	{
		base.onDeselected();
		// Deselect.
		if (checkmark != null)
		{
			checkmark.gameObject.SetActive(false);
			Color newColor = background.color;
			newColor.a = 1;
			background.color = newColor;
		}

		// Reapplies the stored mode, because onSelected forced the icon view without changing
		// showDescription.
		ShowDescription = showDescription;
	}

	public void HideQuantity()
	{
		if (quantityText != null)
		{
			// Clears the text as well as hiding the container, since either one may be absent.
			quantityText.text = "";
		}

		if (quantityTextContainer != null)
		{
			quantityTextContainer.SetActive(false);
		}
	}
}
