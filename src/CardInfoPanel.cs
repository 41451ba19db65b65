/*
 * Shows the details of one card. Assigning Card fills the preview, the localized name, rarity,
 * description, availability delay and owned count.
 */
using Assets.TowarIO.Scripts.Cards;
using UnityEngine;
using UnityEngine.UI;

public class CardInfoPanel : Panel
{
	[SerializeField] protected CardSelectionListItemRenderer cardRenderer;

	[SerializeField] protected Text cardNameText;
	[SerializeField] protected Text cardQualityText;
	[SerializeField] protected Text cardEffectText;

	[SerializeField] protected Text timerText;

	[SerializeField] protected Text numberOwnedText;

	protected CardAsset card;

	protected override void Start()
	{
		base.Start();
	}

	public CardAsset Card
	{
		get => card;
		set
		{
			card = value;

			cardRenderer.Data = card;
			cardNameText.text = Localization.Get(card.NameKey);
			cardQualityText.text = Localization.Get(card.Rarity.NameKey);
			cardEffectText.text = Localization.Get(card.DescriptionKey);

			// Delays of 60 seconds or more are shown in minutes rounded to one decimal, so 90
			// gives 1.5. Shorter delays are truncated to whole seconds.
			if (card.Rarity.DelayBeforeAvailable >= 60)
			{
				timerText.text = Localization.GetFormatted("usable-after-minutes", System.Math.Round(card.Rarity.DelayBeforeAvailable / 60, 1));
			}
			else
			{
				timerText.text = Localization.GetFormatted("usable-after-seconds", (int)card.Rarity.DelayBeforeAvailable);
			}
			
			// The owned count is read once, when Card is assigned.
			numberOwnedText.text = ServiceLocator.Get<ICardInventory>().GetNumberOwned(card).ToString();
		}
	}
}
