/*
 * List entry for a card that stays grey and shows a countdown until the match has run for the card
 * rarity's DelayBeforeAvailable. It then turns white, hides the countdown and plays the optional
 * ready sound and particle effect. The countdown starts when Data is assigned, provided both the
 * card and the game manager exist.
 */
using System;
using System.Collections;
using Telsafen.Kepler.Photon;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

[Serializable]
public class CardActivationListItemRendererEvent : UnityEngine.Events.UnityEvent <CardActivationListItemRendererEvent>
{}


public class CardActivationListItemRenderer : CardSelectionListItemRenderer
{
    [SerializeField]
    protected Text countdownText;
    
    [Tooltip("An audio source that will play when the card becomes ready to use")]
    [SerializeField]
    protected AudioSource readySound;
    
    [Tooltip("A particle effect that will play when the card becomes ready to use")]
    [SerializeField]
    protected ParticleSystem readyEffect;

    
    protected TowarIOGameManager gameManager;

    
    protected override void Awake()
    {
        base.Awake();
        gameManager = FindObjectOfType<TowarIOGameManager>();
    }


    public override object Data
    {
        set
        {
            base.Data = value;
            if (card != null && gameManager != null)
            {
                StartCoroutine(countdown());
            }
        }
    }


    // ------- Private methods -------

    private IEnumerator countdown()
    {
        Color = Color.gray;
        
        // The loop polls every half second, and the remaining time is rounded to whole seconds.
        // Example: 75.4 s left gives 75 s and shows "1:15". If the match has already passed the
        // delay, the loop is skipped and the ready effects play at once.
        while (gameManager.MatchDuration < card.Rarity.DelayBeforeAvailable)
        {
            TimeSpan time = new TimeSpan(
                0, 0, Mathf.RoundToInt(card.Rarity.DelayBeforeAvailable - gameManager.MatchDuration));

            countdownText.text = string.Format("{0}:{1:D2}", time.Minutes, time.Seconds);
            yield return new WaitForSeconds(0.5f);
        }
        
        Color = Color.white;
        
        countdownText.gameObject.SetActive(false);

        if (readySound != null)
        {
            readySound.Play();
        }

        if (readyEffect != null)
        {
            readyEffect.Play();
        }
    }
}
