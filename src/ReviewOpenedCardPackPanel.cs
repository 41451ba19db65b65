/*
 * Reveals the cards of an opened pack one at a time. `SetCards` fills the list, makes each card
 * renderer a scroll-snap page and, after half a second, reveals the first card. Each `Next` call
 * scrolls to the next card and flips it. It then shows the card's localized description as the
 * heading and plays rarity-specific sounds and effects. After the last card, the button label
 * switches to the localized "done" text, and the following `Next` closes the panel. A `busy` flag
 * makes `Next` ignore calls while a delay or flip is in progress.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.TowarIO.Scripts.Cards;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ReviewOpenedCardPackPanel : Panel
{
    [SerializeField]
    protected TMP_Text heading;
    
    [SerializeField]
    protected CardSelectionList cardList;

    [SerializeField]
    protected ScrollSnapRect scrollSnapRect;

    [SerializeField]
    protected Text nextButtonLabel;

    [SerializeField]
    protected ParticleSystem legendaryParticleEffect;

    [SerializeField]
    protected AudioSource audioSource;

    [SerializeField]
    protected AudioClip flipAudioClip;

    [SerializeField]
    protected AudioClip rareAudioClip;

    [SerializeField]
    protected AudioClip legendaryAudioClip;

    [SerializeField]
    protected CardRarityAsset rareRarity;

    [SerializeField]
    protected CardRarityAsset legendaryRarity;

    /// <summary>
    /// Read from the list's children after it is filled. This order is both the page order and the
    /// reveal order.
    /// </summary>
    protected CardSelectionListItemRenderer[] itemRenderers;

    /// <summary>
    /// Index of the next card to reveal. It equals the renderer count once all cards are shown.
    /// </summary>
    protected int currentCardIndex;

    protected bool busy;

    protected override void Start()
    {
        base.Start();
        // The heading stays empty until the first card has flipped.
        heading.text = "";
    }

    public void SetCards(ICollection<CardAsset> cards)
    {
        cardList.SetCards(cards);
        this.itemRenderers = this.cardList.GetComponentsInChildren<CardSelectionListItemRenderer>();

        this.currentCardIndex = 0;

        // convert renderers to rect transforms
        var rects = new List<RectTransform>(this.itemRenderers.Length);

        foreach(var renderer in itemRenderers) 
        {
            rects.Add(renderer.GetComponent<RectTransform>());
        }

        // set pages to rect transforms
        this.scrollSnapRect.Pages = rects;

        StartCoroutine(openFirstCard());
    }

    private IEnumerator openFirstCard()
    {
        this.busy = true;
        // Marked busy during the opening pause, so a `Next` press in that half second is ignored.
        // With no cards, the `Next` below closes the panel straight away.
        yield return new WaitForSeconds(0.5f);
        this.busy = false;
        this.Next();
    }

    /// <summary>
    /// Reveals the next card if one remains and otherwise closes the panel. Calls made during a
    /// reveal are dropped, not queued.
    /// </summary>
    public void Next()
    {
        // If still busy animating a flip, skip this operation
        if (this.busy)
        {
            return;
        }

        if (this.currentCardIndex < this.itemRenderers.Length)
        {
            // if not at end, reveal card
            StartCoroutine(next());
            return;

        }

            // otherwise, close
            Close();
    }

    private IEnumerator next()
    {
        this.busy = true;

        var animator = this.itemRenderers[this.currentCardIndex].GetComponent<Animator>();

        this.scrollSnapRect.LerpToPage(this.currentCardIndex);
        // The flip starts 0.1 s after scrolling begins, and the heading and rarity effects follow
        // 0.4 s after the flip.
        yield return new WaitForSeconds(0.1f);

        animator.SetTrigger("Flip");

        this.audioSource.PlayOneShot(this.flipAudioClip);

        yield return new WaitForSeconds(0.4f);

        this.heading.text = Localization.Get(this.itemRenderers[this.currentCardIndex].Card.DescriptionKey);

        // The rare and legendary checks are independent comparisons against the configured rarity
        // assets, and a card matching neither gets only the flip sound.
        if(this.itemRenderers[this.currentCardIndex].Card.Rarity == this.rareRarity)
        {
            this.audioSource.PlayOneShot(this.rareAudioClip);
        }

        if(this.itemRenderers[this.currentCardIndex].Card.Rarity == this.legendaryRarity)
        {
            this.legendaryParticleEffect.gameObject.SetActive(true);
            this.legendaryParticleEffect.Play();
            this.audioSource.PlayOneShot(this.legendaryAudioClip);
        }

        this.currentCardIndex++;

        // The label changes right after the last reveal, so the next `Next` call takes the close
        // branch.
        if(this.currentCardIndex == this.itemRenderers.Length)
        {
            // last one, so switch OK to DONE
            nextButtonLabel.text = Localization.Get("done");
        }

        this.busy = false;
    }
}
