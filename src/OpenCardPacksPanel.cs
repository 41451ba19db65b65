/*
 * Runs the tap-to-open card pack screen. Each tap jiggles and enlarges the pack, darkens the
 * vignette and plays a tap sound. After `tapsPerRarityLevel` taps, `advanceState` moves things on.
 * With no pending pack it asks the inventory to open one. A bought pack with six or more cards is
 * instead held in `pendingCards` and upgraded to silver, then to gold for seven or more, before it
 * is revealed. Inventory events drive the screen: `PackOpenedEvent` goes to `onPackOpened` and
 * `PacksOwnedChangeEvent` to `updatePacksOwned`. A reveal plays the explosion and card animation,
 * hands the cards to the review panel and resets the shared tap, color and pending state.
 */
using System;
using System.Collections.Generic;
using Assets.TowarIO.Scripts.Cards;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class OpenCardPacksPanel : Panel
{
    #region Constants

    /// <summary>
    /// Card counts identify a bought pack's level: exactly 6 stops at silver, and 7 or more goes on
    /// to gold.
    /// </summary>
    private const int CARDS_PER_SILVER_PACK = 6;
    private const int CARDS_PER_GOLD_PACK = 7;

    #endregion

    #region Unity fields

    [Range(0f, 20f)]
        [SerializeField]
    protected float jigglePositionRange = 8f;

    [Range(0f, 15f)]
        [SerializeField]
    protected float jiggleRotationRange = 4f;

    [Range(0f, 0.2f)]
        [SerializeField]
    protected float scaleIncreasePerTap = 0.15f;

    [SerializeField]
    [Range(0f, 0.2f)]
    protected float vignetteAlphaIncreasePerTap = 0.18f;

        [SerializeField]
    protected Sprite defaultPackSprite;

    [SerializeField]
    protected Sprite silverPackSprite;

    [SerializeField]
    protected Sprite goldPackSprite;

        /// <summary>
        /// Taps needed to finish each level, whether that means opening, a color change or the
        /// reveal.
        /// </summary>
        [SerializeField]
    protected int tapsPerRarityLevel = 5;

    [SerializeField]
    protected GameObject cardsExplodeFromPackAnimationPrefab;

    [SerializeField]
    protected UnityEvent packBurstEvent = new UnityEvent();

    [SerializeField]
    protected OpenCardPacksSoundEffects soundEffects;

    [SerializeField]
    protected AudioSource audioSource;

    [SerializeField]
        protected UnityEvent showRareEffectEvent = new UnityEvent();

    [SerializeField]
        protected UnityEvent hideRareEffectEvent = new UnityEvent();

    [SerializeField]
    protected Image vignette;

    [SerializeField]
    protected Button packButton;

    [SerializeField]
    protected Button closeButton;

    [SerializeField]
    protected SparkleEffect tapParticlesEffect;

    #endregion

    private ICardInventory cardInventory;
    private RectTransform packButtonRT;
    private Animator packButtonAnimator;
    private Image packButtonImage;
    /// <summary>
    /// Jiggles are offsets from this captured position, so repeated taps do not drift the pack.
    /// </summary>
    private Vector3 packStartingPosition;
    private Vector2 packStartingSize;
    /// <summary>
    /// Reset to zero on each color change and on reset. While it is above zero, `updatePacksOwned`
    /// leaves the button alone.
    /// </summary>
    private int currentTaps;
    private CardPackColor currentPackColor;
    /// <summary>
    /// Set only by `onPackOpened` for packs of six or more cards, and cleared in `resetState`.
    /// </summary>
    private ICollection<CardAsset> pendingCards;
    /// <summary>
    /// True for the whole reveal so inventory change events cannot re-enable or re-animate the
    /// button mid-sequence.
    /// </summary>
    private bool busy;

    protected override void Start()
    {
        base.Start();

        packButtonRT = this.packButton.GetComponent<RectTransform>();
        packButtonAnimator = this.packButton.GetComponent<Animator>();
        packButtonImage = this.packButton.GetComponent<Image>();
        // Captured before any tap has moved the pack.
        this.packStartingPosition = this.packButtonRT.anchoredPosition3D;

        this.cardInventory = ServiceLocator.Get<ICardInventory>();
        // Both listeners are removed again in `OnDestroy`.
        this.cardInventory.PackOpenedEvent.AddListener(this.onPackOpened);
        this.cardInventory.PacksOwnedChangeEvent.AddListener(this.updatePacksOwned);

        this.packStartingSize = packButtonRT.sizeDelta;

        // The vignette starts fully transparent, set instantly without a fade.
        SetVignetteAlpha(0f, false);
        this.updatePacksOwned();
    }

    private void SetVignetteAlpha(float value, bool smooth = true)
    {
        if(smooth)
        {
            StartCoroutine(lerpVignetteAlpha(value));
        }
        else
        {
            var color = this.vignette.color;
            color.a = value;
            this.vignette.color = color;
        }
    }

    /// <summary>
    /// Yields before each step and advances by frame time while t is at most 0.25 s. `Mathf.Lerp`
    /// clamps the overshoot, and the final assignment lands exactly on the target alpha.
    /// </summary>
    private System.Collections.IEnumerator lerpVignetteAlpha(float targetAlpha)
    {
        var color = this.vignette.color;

        float startAlpha = color.a;

        float duration = 0.25f;
        float t = 0f;

        while (t <= duration)
        {
            yield return null;

            t += Time.deltaTime;

            color.a = Mathf.Lerp(startAlpha, targetAlpha, t / duration);
            this.vignette.color = color;
        }

        color.a = targetAlpha;
        this.vignette.color = color;
    }

    /// <summary>
    /// A pack of six or more cards is not revealed straight away. It becomes pending and is shown
    /// as silver, so the player taps through one or two more levels. Smaller packs reveal at once.
    /// For example, 5 cards reveal immediately, while 7 cards go silver, then gold, then reveal.
    /// </summary>
    private void onPackOpened(ICollection<CardAsset> cards)
    {
        if (cards.Count >= CARDS_PER_SILVER_PACK)
        {
            // We've just bought the pack, first step in breaking it open is the same as opening with 5 taps,
            // so we just set this as a pending set of cards
            this.pendingCards = cards;
            this.packButton.interactable = true;
            this.currentPackColor = CardPackColor.Silver;
            // The color is set before the coroutine starts because `switchColor` picks its
            // conversion sound from `currentPackColor`.
            this.StartCoroutine(switchColor(this.silverPackSprite));
        }
        else
        {
            this.StartCoroutine(revealPack(cards));
        }
    }

    public void TapPack()
    {
        // disable close button, can't close until pack is revealed
        this.closeButton.interactable = false;

        // randomize last position
        Vector3 randomPosition = 
            packStartingPosition + 
            UnityEngine.Random.insideUnitSphere * this.jigglePositionRange;

        this.packButtonRT.anchoredPosition3D = randomPosition;

        // randomize rotation
        float randomRotation = 
            UnityEngine.Random.Range(-this.jiggleRotationRange, this.jiggleRotationRange);

        this.packButtonRT.rotation =
            Quaternion.Euler(new Vector3(0f, 0f, randomRotation));

        // scale
        Vector2 currentSize = this.packButtonRT.sizeDelta;
        // Growth compounds per tap: at 0.15, five taps give about 1.15^5 ≈ 2.01 times the starting
        // size. `switchColor` and `resetState` restore it.
        this.packButtonRT.sizeDelta = currentSize * (1f + this.scaleIncreasePerTap);

        // increase vignette intensity
        SetVignetteAlpha(this.vignette.color.a + this.vignetteAlphaIncreasePerTap, false);

        // Only the first `tapsPerRarityLevel` taps of a level get a sound, and the clip is indexed
        // by the tap number within the level.
        if (this.currentTaps < this.tapsPerRarityLevel)
        {
            this.audioSource.PlayOneShot(
                this.soundEffects.GetTapSoundEffect(this.currentPackColor, this.currentTaps)
            );
        }

        this.currentTaps++;

        // Equality means `advanceState` fires once per level. Taps past the threshold still jiggle
        // and grow the pack, but they do not call it again until `currentTaps` is reset.
        if (this.currentTaps == this.tapsPerRarityLevel)
        {
            advanceState();
        }
    }

    public void BuyPacks()
    {
        PanelManager.Instance.ShowBuyCardPacksPanel();
    }

    /// <summary>
    /// A pending pack always has six or more cards, because `onPackOpened` stores nothing smaller.
    /// So the two count branches below cover every pending pack.
    /// </summary>
    private void advanceState()
    {
        if (this.pendingCards == null)
        {
            // if there's no purchased pack we're waiting on, open the next one
            this.cardInventory.OpenPack();
        }

        // pack color advances the same # of times as the pending pack
        // requires, so take its # of cards to see where we're at
        else if (this.pendingCards.Count == CARDS_PER_SILVER_PACK)
        {
            // we're at standard level, regardless of whether the next color is gold or silver, so reveal
            this.StartCoroutine(this.revealPack(pendingCards));
        }
        else if (this.pendingCards.Count >= CARDS_PER_GOLD_PACK)
        {
            // A gold pack passes through two levels. Finishing the silver taps switches it to
            // gold, and finishing the gold taps reveals it.
            if (this.currentPackColor == CardPackColor.Silver)
            {
                // we're at silver level but next pack is gold so keep going
                this.currentPackColor = CardPackColor.Gold;
                this.StartCoroutine(this.switchColor(this.goldPackSprite));
            }
            else if (this.currentPackColor == CardPackColor.Gold)
            {
                // we're at gold level so reveal
                this.StartCoroutine(this.revealPack(pendingCards));
            }
        }
    }

    /// <summary>
    /// Yields one frame after the trigger before reading the current state's length, less 0.02 s.
    /// The fall sound plays at 77% of that length and the explosion sound at 97%. The burst event
    /// follows 0.15 s later, and then the vignette fades out. For example, with a 1.02 s state the
    /// duration is 1.0 s, giving 0.77 s, 0.97 s and 1.12 s.
    /// </summary>
    private System.Collections.IEnumerator playExplosionAnimation(AudioClip explosionSound)
    {
        // pack explodes
        this.packButtonAnimator.SetTrigger("Explode");

        yield return null;
        float duration = this.packButtonAnimator.GetCurrentAnimatorStateInfo(0).length - 0.02f;
        yield return new WaitForSeconds(duration * 0.77f);
        this.audioSource.PlayOneShot(this.soundEffects.packFallSoundEffect);
        yield return new WaitForSeconds(duration * 0.20f);

        if (explosionSound != null)
        {
            this.audioSource.PlayOneShot(explosionSound);
        }

        yield return new WaitForSeconds(0.15f);

        this.packBurstEvent.Invoke();

        SetVignetteAlpha(0f, true);
    }

    /// <summary>
    /// Callers set `currentPackColor` to the new color beforehand, so the sound is the conversion
    /// into that color. After the explosion, the sprite is swapped, the tap count cleared, the
    /// animator idled and the size restored, ready for the next level of taps.
    /// </summary>
    private System.Collections.IEnumerator switchColor(Sprite newColor)
    {
        AudioClip explosionSound = null;

        if(this.currentPackColor == CardPackColor.Silver)
        {
            explosionSound = this.soundEffects.convertToSilverSoundEffect;
        }
        else if (this.currentPackColor == CardPackColor.Gold)
        {
            explosionSound = this.soundEffects.convertToGoldSoundEffect;
        }

        yield return StartCoroutine(this.playExplosionAnimation(explosionSound));

        this.showRareEffectEvent.Invoke();

        // pack is converted and back is reverted to idle
        this.packButtonImage.sprite = newColor;
        this.currentTaps = 0;
        this.packButtonAnimator.SetTrigger("Idle");

        this.packButtonRT.sizeDelta = this.packStartingSize;
    }

    /// <summary>
    /// Sets `busy` for the whole sequence. It waits for the explosion, then for the first child
    /// animator's current state in the instantiated card animation, plus 0.25 s. Only then does it
    /// show the review panel and reset.
    /// </summary>
    private System.Collections.IEnumerator revealPack(ICollection<CardAsset> cards)
    {
        this.busy = true;

        // hide tap particles
        this.tapParticlesEffect.gameObject.SetActive(false);

        yield return StartCoroutine(
            this.playExplosionAnimation(
                this.soundEffects.GetExplodeSoundEffect(this.currentPackColor)
            )
        );

        this.hideRareEffectEvent.Invoke();

        var cardsExplodeAnimation = Instantiate(this.cardsExplodeFromPackAnimationPrefab);

        yield return new WaitForSeconds(cardsExplodeAnimation.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).length);

        yield return new WaitForSeconds(0.25f);

        PanelManager.Instance.ShowReviewOpenedCardPackPanel(cards);
        // Cleared before `resetState` so that the `updatePacksOwned` call inside it is not
        // skipped.
        this.busy = false;

        resetState();
    }

    private void resetState()
    {
        // transition to default pack
        packButtonImage.sprite = defaultPackSprite;
        // Both are cleared before `updatePacksOwned` runs. Otherwise its tap guard would return
        // early, or a stale pending pack would keep the button enabled.
        currentTaps = 0;
        pendingCards = null;

        // reenable particles; updatePacksOwned hides them again when no pack is left
        this.tapParticlesEffect.gameObject.SetActive(true);

        this.updatePacksOwned();

        // re-enable close button
        this.closeButton.interactable = true;

        this.hideRareEffectEvent.Invoke();

        this.currentPackColor = CardPackColor.Default;

        this.packButtonRT.sizeDelta = this.packStartingSize;

        // reset darkness
        SetVignetteAlpha(0f, true);
    }

    /// <summary>
    /// Returns early during a reveal or mid-taps. Otherwise the button is enabled when a pack is
    /// owned or one is pending. With no packs owned, the pack idles and its tap particles are
    /// hidden.
    /// </summary>
    private void updatePacksOwned()
    {
        if (this.busy || this.currentTaps > 0)
        {
            return;
        }

        this.packButton.interactable =
            this.cardInventory.PacksOwned > 0 ||
            this.pendingCards != null;

        if(this.cardInventory.PacksOwned > 0)
        {
            this.packButtonAnimator.SetTrigger("Bounce");
        }
        else
        {
            this.packButtonAnimator.SetTrigger("Idle");
            this.tapParticlesEffect.gameObject.SetActive(false);
        }
    }

    #region Closing

    private void OnDestroy()
    {
        // The inventory is only fetched in `Start`, so this guards destruction before `Start` ran.
        if (this.cardInventory != null)
        {

            this.cardInventory.PackOpenedEvent.RemoveListener(this.onPackOpened);
            this.cardInventory.PacksOwnedChangeEvent.RemoveListener(this.updatePacksOwned);
        }
    }

    #endregion
}
