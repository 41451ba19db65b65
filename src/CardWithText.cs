/*
 * Shows one card's rarity background, icon and localized description, and fades the description in
 * or out on demand. While the text shows, the background and icon are tinted gray. Both the tint
 * and the fade come from `animateText`, which starts from whatever colors are current.
 * `ToggleText` reads two flags the coroutine keeps. It ignores taps while a fade runs and
 * otherwise goes the opposite way to the last finished fade.
 */
using System.Collections;
using Assets.TowarIO.Scripts.Cards;
using UnityEngine;
using UnityEngine.UI;

public class CardWithText : MonoBehaviour
{
    [SerializeField]
    protected float textFadeDuration = 0.15f;

    [SerializeField]
    protected Image background;

    [SerializeField]
    protected Image icon;

    [SerializeField]
    protected Text cardDescription;

    /// <summary>
    /// Set only when a fade completes, so it reflects the last finished state, not one in progress.
    /// </summary>
    private bool textShowing = false;
    private bool animating = false;

    private void Start() {
        // The description starts hidden. `animateText` activates it before fading, and a hide
        // leaves it active at alpha zero.
        cardDescription.gameObject.SetActive(false);
    }

    public void ShowCard(CardAsset card)
    {
        this.background.sprite = card.Rarity.Image;
        this.icon.gameObject.SetActive(true);
        this.icon.sprite = card.Image;
        this.cardDescription.text = Localization.Get(card.DescriptionKey);
    }

    public void ShowText()
    {
        this.StartCoroutine(this.animateText(1, Color.gray, true));
    }

    public void HideText()
    {
        this.StartCoroutine(this.animateText(0, Color.white, false));
    }

    /// <summary>
    /// Fades text alpha toward `endAlpha` and tints background and icon toward `cardEndColor` over
    /// `textFadeDuration`. Time is added after each yield, so the first frame applies t = 0. For
    /// example, at 0.15 s and 0.05 s frames, t runs 0, 0.33, 0.67, 1, and the loop ends on the
    /// frame where t reaches 1.
    /// </summary>
    private IEnumerator animateText(
        float endAlpha, 
        Color cardEndColor, 
        bool showsText
    ) {
        this.animating = true;
        float time = 0f;

        this.cardDescription.gameObject.SetActive(true);

        Color textColor = this.cardDescription.color;
        float startAlpha = textColor.a;

        Color cardStartColor = this.background.color;

        float t = 0f;
        while (t < 1f)
        {
            t = Mathf.Clamp01(time /  this.textFadeDuration);
            textColor.a = Mathf.Lerp(startAlpha, endAlpha, t);
            this.cardDescription.color = textColor;

            Color c = Color.Lerp(cardStartColor, cardEndColor, t);
            this.background.color = c;
            this.icon.color = c;

            yield return null;
            time += Time.deltaTime;
        }

        this.textShowing = showsText;
        this.animating = false;
    }

    /// <summary>
    /// While a fade runs, taps are ignored, so the flags cannot be left out of step by overlapping
    /// coroutines.
    /// </summary>
    public void ToggleText()
    {
        if (this.animating)
        {
            return;
        }

        if (this.textShowing)
        {
            this.HideText();
        }
        else
        {
            this.ShowText();
        }
    }
}
