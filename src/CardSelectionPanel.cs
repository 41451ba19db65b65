/*
 * Lets the player fill a fixed number of battle slots, `GameSettings.CardsPerBattle`, with cards
 * picked from several rarity lists. `SelectCard` appends a pick to `selectedRenderers`, and a
 * clone of the card flies into its slot. Clicking a filled slot shrinks it away and deselects the
 * card in the list that holds it. `refreshSlots` then redraws every slot from `selectedRenderers`
 * in pick order. When `Begin` is called with too few picks, a coroutine fills the rest from a
 * shuffled copy of `defaultCards` and then calls `Begin` again. Once the slots are full, `Begin`
 * sends the picks to `CardService`, connects through `Launcher` and closes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.TowarIO.Scripts.Cards;
using Telsafen.Kepler.Photon;
using UnityEngine;
using UnityEngine.UI;

public class CardSelectionPanel : CardManagementPanelBase
{
    #region Unity fields

    /// <summary>
    /// Seconds waited after each card that `selectDefaultCards` selects for the player.
    /// </summary>
    [Range(0f, 1f)]
    [Tooltip("Delay between cards when auto-selecting default cards")]
    [SerializeField]
    protected float delayBetweenDefaultCards = 0.2f;

    [Range(0f, 2f)]
    [Tooltip("Delay after auto-selecting default cards before we connect to a match")]
    [SerializeField]
    protected float delayAfterDefaultCards = 0.5f;

    [SerializeField]
    protected float cardFlyAnimationDuration = 0.33f;

    [SerializeField]
    protected float cardDeselectAnimationDuration = 0.25f;

    [SerializeField]
    protected List<CardAsset> defaultCards;

    [SerializeField]
    [Tooltip("Card list item renderers representing the player's selected cards")]
    protected List<CardSelectionListItemRenderer> slotRenderers;

    [SerializeField]
    protected Button startButton;

    #endregion

    /// <summary>
    /// Picks in the order they were made. `SelectCard` is the only code that adds to it, and it
    /// caps the count at `CardsPerBattle`. Slot i always shows element i after `refreshSlots`.
    /// </summary>
    private List<CardSelectionListItemRenderer> selectedRenderers;
    /// <summary>
    /// Holds the running default-card coroutine and is null otherwise. `Begin` returns early while
    /// it is set, and the coroutine clears it before calling `Begin` itself.
    /// </summary>
    private Coroutine selectCardsRoutine;

    protected override void Start()
    {
        base.Start();

        this.selectedRenderers =
            new List<CardSelectionListItemRenderer>(GameSettings.CardsPerBattle);

        foreach (var slotRenderer in this.slotRenderers)
        {
            // Each slot reports clicks here so a filled slot can be emptied by tapping it.
            slotRenderer.SelectedEvent.AddListener(this.onClickSlot);
        }
    }

    /// <summary>
    /// Searches the rarity lists in order and animates the card out of the first list that contains
    /// the slot's data. If no list contains it, the click does nothing.
    /// </summary>
    private void onClickSlot(ListItemRendererBase slot)
    {
        foreach (CardSelectionListRarity listRarity in this.lists)
        {
            CardSelectionList list = listRarity.list;

            if (list.Contains(slot.Data))
            {
                this.StartCoroutine(
                    this.animateCardDeselection(list, slot)
                );

                return;
            }
        }
    }

    public void Begin()
    {
        if (this.selectCardsRoutine != null)
        {
            // We're currently auto-selecting cards because the player didn't choose any,
            // so don't immediately connect.
            return;
        }

        // With too few picks, the default cards are chosen first. The coroutine ends by calling
        // `Begin` again, which then takes the branch below.
        if (this.selectedRenderers.Count < GameSettings.CardsPerBattle)
        {
            this.selectCardsRoutine = StartCoroutine(this.selectDefaultCards());

            return;
        }

        var cardService = ServiceLocator.Get<CardService>();
        // Clearing first means the service holds exactly the current picks, in slot order, rather
        // than adding to an earlier selection.
        cardService.ClearSelectedCards();

        foreach (var renderer in this.selectedRenderers)
        {
            cardService.SelectCard(renderer.Card);
        }

        FindObjectOfType<Launcher>().Connect();
        this.Close();
    }

    private IEnumerator selectDefaultCards()
    {
        // Scrolls back to the first page and pauses half a second before cards start being picked.
        scrollSnap.LerpToPage(0);
        yield return new WaitForSeconds(0.5f);

        // Builds a random permutation of the default cards without those already picked. Each pass
        // draws a random index from the shrinking pool and removes it. For example, with defaults
        // A, B, C, D and A already picked, the result is some order of B, C and D.
        List<CardAsset> remainingDefaultCards =
            new List<CardAsset>(this.defaultCards);

        var randomDefaultCards = new List<CardAsset>(this.defaultCards.Count);

        while (remainingDefaultCards.Count > 0)
        {
            int randomIndex = Random.Range(0, remainingDefaultCards.Count);
            CardAsset card = remainingDefaultCards[randomIndex];
            remainingDefaultCards.RemoveAt(randomIndex);
            var alreadySelected = false;

            foreach (var renderer in this.selectedRenderers)
            {
                if (renderer.Card == card)
                {
                    alreadySelected = true;
                    break;
                }
            }

            if (alreadySelected)
            {
                continue;
            }

            randomDefaultCards.Add(card);
        }

        // Cards are taken from the end of the shuffled list. The count only rises when a selection
        // reaches `SelectCard`. There must be enough unpicked default cards to fill the remaining
        // slots, because `Last` throws on an empty list.
        while (this.selectedRenderers.Count < GameSettings.CardsPerBattle)
        {
            CardAsset card = randomDefaultCards.Last();
            randomDefaultCards.RemoveAt(randomDefaultCards.Count - 1);

            foreach (CardSelectionListRarity listRarity in this.lists)
            {
                CardSelectionList list = listRarity.list;

                // Each rarity list is tried in turn, and the first one that accepts the card ends
                // the search.
                if (list.SelectItem(card))
                {
                    break;
                }
            }

            yield return new WaitForSeconds(this.delayBetweenDefaultCards);
        }

        yield return new WaitForSeconds(this.delayAfterDefaultCards);
        // Cleared before calling `Begin`, otherwise `Begin` would see the routine as still running
        // and return without connecting.
        this.selectCardsRoutine = null;
        this.Begin();
    }

    public void Help()
    {
        PanelManager.Instance.ShowCardsHelpPanel();
    }

    /// <summary>
    /// When every slot is taken, the renderer's selected flag is turned back off and nothing else
    /// changes. Otherwise the pick is recorded at once, but its slot only appears once the fly
    /// animation finishes.
    /// </summary>
    public override void SelectCard(CardSelectionListItemRenderer renderer)
    {
        if (this.selectedRenderers.Count == GameSettings.CardsPerBattle)
        {
            renderer.IsSelected = false;
            return;
        }

        this.selectedRenderers.Add(renderer);
        this.StartCoroutine(animateCardSelection(renderer));
    }

    public override void DeselectCard(CardSelectionListItemRenderer renderer)
    {
        // Only renderers that are actually tracked are removed. Later picks shift down a slot on
        // redraw: with picks A, B, C, removing B leaves the slots showing A and C.
        int i = this.selectedRenderers.IndexOf(renderer);

        if (i >= 0)
        {
            this.selectedRenderers.RemoveAt(i);
            renderer.IsSelected = false;

            this.refreshSlots();
        }
    }

    /// <summary>
    /// Slots past the number of picks are hidden, so the visible slots always match
    /// `selectedRenderers` one to one.
    /// </summary>
    private void refreshSlots()
    {
        for (var i = 0; i < this.slotRenderers.Count; ++i)
        {
            if (i < this.selectedRenderers.Count)
            {
                this.slotRenderers[i].Data = this.selectedRenderers[i].Data;
                this.slotRenderers[i].gameObject.SetActive(true);
                this.slotRenderers[i].HideQuantity();
            }
            else
            {
                this.slotRenderers[i].gameObject.SetActive(false);
            }
        }
    }

    private IEnumerator animateCardSelection(CardSelectionListItemRenderer renderer)
    {
        // The flight uses a copy so the original card stays in its list.
        CardSelectionListItemRenderer clone =
            Instantiate(renderer, this.transform);

        // The clone gets a non-interactable `CanvasGroup` so it cannot take clicks during the
        // flight.
        clone.gameObject.AddComponent<CanvasGroup>().interactable = false;
        clone.HideQuantity();

        Vector3 startPosition = renderer.transform.position;
        // The target is the last slot, because the renderer was appended just before this
        // coroutine started.
        int slotIndex = this.selectedRenderers.Count - 1;
        Vector3 targetPosition = this.slotRenderers[slotIndex].transform.position;
        Vector3 startScale = renderer.transform.localScale;
        // The card shrinks to 85% of its list size while it flies.
        Vector3 targetScale = renderer.transform.localScale * 0.85f;
        float elapsed = 0f;

        while (elapsed < this.cardFlyAnimationDuration)
        {
            elapsed += Time.deltaTime;

            // `t` can pass 1 on the final frame, but `Vector3.Lerp` clamps it, so the clone ends
            // exactly on the slot at 85% scale.
            float t = elapsed / this.cardFlyAnimationDuration;

            clone.transform.position =
                Vector3.Lerp(startPosition, targetPosition, t);

            clone.transform.localScale =
                Vector3.Lerp(startScale, targetScale, t);

            yield return null;
        }

        Destroy(clone.gameObject);

        // The slot only becomes visible now, after the clone is gone, so the card appears to land
        // in it.
        this.refreshSlots();
    }

    private IEnumerator animateCardDeselection(
        CardSelectionList list,
        ListItemRendererBase slot
    ) {
        // A clone shrinks to zero in the slot's place while the real slot is hidden, so the slot
        // appears to vanish.
        ListItemRendererBase clone = Instantiate(slot, this.transform);
        clone.gameObject.SetActive(true);
        clone.transform.position = slot.transform.position;
        slot.gameObject.SetActive(false);

        Vector3 startScale = clone.transform.localScale;
        float elapsed = 0f;

        while (elapsed < this.cardDeselectAnimationDuration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / this.cardDeselectAnimationDuration;
            clone.transform.localScale = Vector3.Lerp(startScale, Vector3.zero, t);

            yield return null;
        }

        // The slot is restored and the card is deselected in its list only after the shrink
        // finishes.
        slot.gameObject.SetActive(true);
        slot.IsSelected = false;
        list.DeselectItem(slot.Data);

        Destroy(clone.gameObject);
    }
}
