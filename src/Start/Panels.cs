// The PanelManager's panel prefabs and the DialogManager's dialog prefabs, registered with Resources under "Panels/".
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.TowarIO.Scripts.Cards;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Panels
{
	/// <summary>
	/// Prefix shared by reg, Load and the list item lookups. Load appends the type name, so
	/// Load&lt;CardInfoPanel&gt;() asks Resources for "Panels/CardInfoPanel", which is the name
	/// that reg(info) registers.
	/// </summary>
	public const string Path = "Panels/";

	/// <summary>
	/// reg passes each builder on to Resources.Register without calling it itself. Builders that
	/// load other entries by path rely on those entries being registered here under the same
	/// strings: list loads "Card", "ReviewCard" or "ActivationCard", and open loads "CardsExplode".
	/// </summary>
	public static void Register()
	{
		// The item of every rarity page in cardPanel. Clicking it toggles the selection, and
		// CardName renames it after its card.
		reg("Card", () => renderer<CardSelectionListItemRenderer>("Card", null, true, true));
		reg("ReviewCard", () =>
		{
			// The item of the opened-pack review list. It has no button, so clicking a reviewed
			// card does not toggle it, and it gets the Flip animator on top.
			var r = renderer<CardSelectionListItemRenderer>("Card", null, false);
			Make.Animator(r.gameObject, "Flip", 0.4f);
			return r;
		});
		reg("ActivationCard", () =>
		{
			var r = renderer<CardActivationListItemRenderer>("Card", null, true, true);
			// Set is given field names and values in alternating pairs. The activation item adds a
			// countdown text, its own AudioSource and a ReadyEffect particle system as a child.
			return r.Set("countdownText", Make.Text("Countdown", r.transform), "readySound", r.gameObject.AddComponent<AudioSource>(),
				"readyEffect", Make.Add<ParticleSystem>("ReadyEffect", r.transform));
		});
		reg("CardsExplode", () =>
		{
			var go = Make.Go("CardsExplode");
			Make.Animator(Make.Go("Animation", go.transform), "Explode", 1f);
			return go.transform;
		});
		// The collection panel turns multiselect off and adds a GetPacksButton. The selection
		// panel on the next line turns multiselect on and builds its slots in selection.
		reg(() => cardPanel<CardManagementPanel>("CloseCollectionButton", false, p => Make.Button("GetPacksButton", p.transform, p.BuyPacks)));
		reg(() => cardPanel<CardSelectionPanel>("CloseSelectionButton", true, selection));
		reg(info);
		reg(() => { var p = Make.Panel<CardsHelpPanel>("CloseHelpButton"); return p.Set("text", Make.Tmp("Text", p.transform)); });
		reg(() => { var p = Make.Panel<DailyCardPackPanel>("DailyPackButton"); return p.Set("rewardDescriptionText", Make.Tmp("Reward", p.transform)); });
		reg(buy);
		reg(open);
		reg(review);
		reg(activation);
		// These register as "Panels/Dialog" and "Panels/ConfirmationDialog", after their type
		// names.
		reg(dialog<Dialog>);
		reg(dialog<ConfirmationDialog>);
	}

	public static T Load<T>() where T : Object => Resources.Load<T>(Path + typeof(T).Name);

	private static void reg(string name, Func<Component> build) => Resources.Register(Path + name, () => build().gameObject);

	/// <summary>
	/// The type name becomes the resource name, so renaming a panel class also changes the path
	/// that Load&lt;T&gt; looks up.
	/// </summary>
	private static void reg<T>(Func<T> build) where T : Component => reg(typeof(T).Name, build);

	// A card view: name, description, background, icon, checkmark and quantity; in a list, its button toggles the selection.
	private static T renderer<T>(string name, Transform parent, bool button, bool named = false) where T : CardSelectionListItemRenderer
	{
		var r = Make.Add<T>(name, parent);
		Transform t = r.transform;
		var box = Make.Go("QuantityBox", t);
		r.Set("cardNameText", Make.Text("Name", t), "descriptionText", Make.Text("Description", t), "background", Make.Image("Background", t),
			"icon", Make.Image("Icon", t), "checkmark", Make.Image("Check", t), "quantityText", Make.Tmp("Quantity", box.transform), "quantityTextContainer", box);
		// Previews pass false: the ReviewCard item, the info panel's card and the activation
		// panel's Preview. So only list items and selection slots toggle their card when clicked.
		if (button) r.gameObject.AddComponent<Button>().onClick.AddListener(r.ToggleSelection);
		if (named) r.gameObject.AddComponent<CardName>();
		return r;
	}

	/// <summary>
	/// Turns a page into a grid of card items. The item prefab is loaded by name under Path at the
	/// moment the list is built, so that name must be one that Register registers.
	/// </summary>
	private static CardSelectionList list(Transform page, string item, bool multiselect)
	{
		page.gameObject.AddComponent<GridLayoutGroup>();
		return page.gameObject.AddComponent<CardSelectionList>().Set("itemRendererPrefab", Resources.Load<ListItemRendererBase>(Path + item),
			"allowMultiselect", multiselect);
	}

	// One card list per rarity, each a page of the panel's ScrollSnapRect.
	private static T cardPanel<T>(string close, bool multiselect, Action<T> more) where T : CardManagementPanelBase
	{
		var p = Make.Panel<T>(close);
		// lists gets one entry per rarity, filled by index inside the page callback, so page i
		// holds the list for rarities[i] in Content.Rarities order.
		CardRarityAsset[] rarities = Content.Rarities;
		var lists = new CardSelectionListRarity[rarities.Length];
		var snap = Make.Pages("Lists", p.transform, rarities.Length, i => rarities[i].NameKey, (i, page) =>
		{
			CardSelectionList l = list(page, "Card", multiselect);
			// Only the collection panel shows card info. Its listener is added before SelectCard,
			// so it runs first when a card is picked.
			if (p is CardManagementPanel m) l.SelectedCardEvent.AddListener(m.ShowCardInfo);
			l.SelectedCardEvent.AddListener(p.SelectCard);
			l.DeselectedCardEvent.AddListener(p.DeselectCard);
			lists[i] = new CardSelectionListRarity { rarity = rarities[i], list = l };
		}, true);
		var scroll = snap.GetComponent<ScrollRect>();
		p.Set("lists", lists, "listLayoutGroup", scroll.content.gameObject.AddComponent<VerticalLayoutGroup>(), "scrollView", scroll, "scrollSnap", snap);
		more(p);
		return p;
	}

	private static void selection(CardSelectionPanel p)
	{
		var slots = new List<CardSelectionListItemRenderer>();
		// Builds one hidden slot per card in a battle, named from Slot1 upward. With
		// CardsPerBattle at 4 the loop makes Slot1 to Slot4. Each slot has a button but no
		// CardName.
		for (int i = 1; i <= GameSettings.CardsPerBattle; i++)
		{
			var slot = renderer<CardSelectionListItemRenderer>("Slot" + i, p.transform, true);
			slot.gameObject.SetActive(false);
			slots.Add(slot);
		}
		p.Set("defaultCards", Content.Cards.Where(c => c.Rarity.Infinite), "slotRenderers", slots,
			"startButton", Make.Button("StartBattleButton", p.transform, p.Begin));
		Make.Button("CardsHelpButton", p.transform, p.Help);
	}

	private static CardInfoPanel info()
	{
		var p = Make.Panel<CardInfoPanel>("CloseInfoButton");
		Transform t = p.transform;
		return p.Set("cardRenderer", renderer<CardSelectionListItemRenderer>("Card", t, false), "cardNameText", Make.Text("Name", t),
			"cardQualityText", Make.Text("Rarity", t), "cardEffectText", Make.Text("Effect", t), "timerText", Make.Text("Timer", t),
			"numberOwnedText", Make.Text("Owned", t));
	}

	private static BuyCardPacksPanel buy()
	{
		var p = Make.Panel<BuyCardPacksPanel>("CloseShopButton");
		// Button names and product ids follow the count: 5 gives Buy5PacksButton and product
		// card_pack_5.
		foreach (int n in new[] { 1, 5, 10 })
		{
			var iap = Make.Button("Buy" + n + "PacksButton", p.transform).gameObject.AddComponent<IAPButton>();
			iap.productId = "card_pack_" + n;
			// The purchase handler is looked up each time a purchase completes, not when the panel
			// is built, so it need not exist at build time.
			iap.onPurchaseComplete.AddListener(product => Object.FindObjectOfType<CardsIAPPurchaseHandler>().OnPurchaseCardPackComplete(product));
		}
		return p;
	}

	private static OpenCardPacksPanel open()
	{
		var p = Make.Panel<OpenCardPacksPanel>("ClosePacksButton");
		Transform t = p.transform;
		// Loads five numbered clips per name: five("TapGold") loads TapGold1 to TapGold5.
		Func<string, AudioClip[]> five = name => Enumerable.Range(1, 5).Select(i => Make.Clip(name + i)).ToArray();
		var sounds = p.gameObject.AddComponent<OpenCardPacksSoundEffects>().Set("tapStandardPackSoundEffects", five("TapStandard"),
			"tapSilverPackSoundEffects", five("TapSilver"), "tapGoldPackSoundEffects", five("TapGold"), "defaultExplodeSoundEffect", Make.Clip("Explode"),
			"silverExplodeSoundEffect", Make.Clip("ExplodeSilver"), "goldExplodeSoundEffect", Make.Clip("ExplodeGold"));
		sounds.packFallSoundEffect = Make.Clip("PackFall");
		sounds.convertToSilverSoundEffect = Make.Clip("ToSilver");
		sounds.convertToGoldSoundEffect = Make.Clip("ToGold");
		var pack = Make.Button("PackButton", t, p.TapPack);
		Make.Animator(pack.gameObject, "Explode", 1f);
		((RectTransform)pack.transform).sizeDelta = new Vector2(300, 400);
		Make.Button("PackShopButton", t, p.BuyPacks);
		// closeButton is found by the "ClosePacksButton" name given to Make.Panel above, so the
		// two strings must change together.
		return p.Set("defaultPackSprite", Make.Sprite("Pack"), "silverPackSprite", Make.Sprite("PackSilver"), "goldPackSprite", Make.Sprite("PackGold"),
			"cardsExplodeFromPackAnimationPrefab", Resources.Load<GameObject>(Path + "CardsExplode"), "soundEffects", sounds,
			"audioSource", p.gameObject.AddComponent<AudioSource>(), "vignette", Make.Image("Vignette", t), "packButton", pack,
			"closeButton", t.Find("ClosePacksButton").GetComponent<Button>(), "tapParticlesEffect", Make.Add<SparkleEffect>("Sparkles", t));
	}

	private static ReviewOpenedCardPackPanel review()
	{
		var p = Make.Panel<ReviewOpenedCardPackPanel>("CloseReviewButton");
		Transform t = p.transform;
		var scroll = Make.Add<ScrollRect>("Cards", t);
		// Scrolls horizontally only. The list built below becomes the scroll content, and the Set
		// call adds a ScrollSnapRect to the same object.
		scroll.vertical = false;
		CardSelectionList l = list(Make.Go("List", scroll.transform).transform, "ReviewCard", false);
		scroll.content = (RectTransform)l.transform;
		var next = Make.Button("NextButton", t, p.Next);
		var legendary = Make.Add<ParticleSystem>("LegendaryEffect", t);
		legendary.gameObject.SetActive(false);
		return p.Set("heading", Make.Tmp("Heading", t), "cardList", l, "scrollSnapRect", scroll.gameObject.AddComponent<ScrollSnapRect>(),
			"nextButtonLabel", Make.Text("Label", next.transform, "Next"), "legendaryParticleEffect", legendary,
			"audioSource", p.gameObject.AddComponent<AudioSource>(), "flipAudioClip", Make.Clip("Flip"), "rareAudioClip", Make.Clip("Rare"),
			"legendaryAudioClip", Make.Clip("Legendary"), "rareRarity", Content.Rarity("rarity-rare"), "legendaryRarity", Content.Rarity("rarity-legendary"));
	}

	private static CardActivationPanel activation()
	{
		var p = Make.Panel<CardActivationPanel>("CloseCardPanelButton");
		Transform t = p.transform;
		// A single-select list of ActivationCard items. Select and deselect go to the panel as in
		// cardPanel, but without the info listener.
		CardSelectionList l = list(Make.Go("List", t).transform, "ActivationCard", false);
		l.SelectedCardEvent.AddListener(p.SelectCard);
		l.DeselectedCardEvent.AddListener(p.DeselectCard);
		var activate = Make.Button("ActivateButton", t, p.Activate);
		Make.Text("Label", activate.transform);
		return p.Set("towerHighlightEffectPrefab", Content.Effect, "audioSource", p.gameObject.AddComponent<AudioSource>(), "listControl", l,
			"cardActivationButton", activate, "cardPreview", renderer<CardSelectionListItemRenderer>("Preview", t, false),
			"timerText", Make.Text("Timer", t), "actionText", Make.Text("Action", t), "genericCardActivatedSoundEffect", Make.Clip("CardActivated"));
	}

	// Title, message and a confirm button (Close, or Confirm with a Cancel button in a ConfirmationDialog).
	private static T dialog<T>() where T : Dialog
	{
		var d = Make.Add<T>(typeof(T).Name);
		Transform t = d.transform;
		var confirm = d as ConfirmationDialog;
		// confirm relies on Unity's object-to-bool conversion. A plain Dialog gives null, so it
		// gets an OkButton that closes it. A ConfirmationDialog gets a ConfirmButton that calls
		// Confirm, plus a CancelButton whose label goes to cancelButtonLabel.
		var ok = Make.Button(confirm ? "ConfirmButton" : "OkButton", t);
		d.Set("titleText", Make.Text("Title", t), "messageText", Make.Text("Message", t), "confirmButtonLabel", Make.Text("Label", ok.transform));
		if (!confirm) ok.onClick.AddListener(d.Close);
		else
		{
			ok.onClick.AddListener(confirm.Confirm);
			confirm.Set("cancelButtonLabel", Make.Text("Label", Make.Button("CancelButton", t, confirm.Cancel).transform));
		}
		return d;
	}
}

// Names a card list item after its card, so that a player can pick the card by name.
public class CardName : MonoBehaviour
{
	/// <summary>
	/// Runs every frame, so the name follows the card once one is bound and whenever it changes.
	/// The comparison keeps the name from being rewritten each frame. An item named "Card" keeps
	/// that name while Card is null and takes the card's NameKey once Card is set.
	/// </summary>
	private void Update()
	{
		CardAsset card = GetComponent<CardSelectionListItemRenderer>().Card;
		if (card != null && name != card.NameKey) name = card.NameKey;
	}
}
