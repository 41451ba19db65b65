/*
 * Holds the audio clips for pack taps, the fall, explosions and color conversions. Lookups pick a
 * clip by `CardPackColor`, and any color other than silver or gold uses the standard or default
 * set. The fall and conversion clips are public fields that `OpenCardPacksPanel` reads directly.
 */
using Assets.TowarIO.Scripts.Cards;
using UnityEngine;

public class OpenCardPacksSoundEffects : MonoBehaviour
{
    [SerializeField]
    protected AudioClip[] tapStandardPackSoundEffects;

    [SerializeField]
    protected AudioClip[] tapSilverPackSoundEffects;

    [SerializeField]
    protected AudioClip[] tapGoldPackSoundEffects;

    public AudioClip packFallSoundEffect;

    [SerializeField]
    protected AudioClip defaultExplodeSoundEffect;

    [SerializeField]
    protected AudioClip silverExplodeSoundEffect;

    [SerializeField]
    protected AudioClip goldExplodeSoundEffect;

    public AudioClip convertToSilverSoundEffect;
    public AudioClip convertToGoldSoundEffect;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Indices of 5 or more return null. Otherwise it indexes the array for the color, which needs
    /// at least index + 1 clips, and a negative index throws. For example, Silver with index 2
    /// returns `tapSilverPackSoundEffects[2]`.
    /// </summary>
    public AudioClip GetTapSoundEffect(CardPackColor packColor, int index)
    {
        if (index >= 5)
        {
            return null;
        }

        if (packColor == CardPackColor.Silver)
        {
            return this.tapSilverPackSoundEffects[index];
        }
        else if (packColor == CardPackColor.Gold)
        {
            return this.tapGoldPackSoundEffects[index];
        }
        else
        {
            return this.tapStandardPackSoundEffects[index];
        }
    }

    /// <summary>
    /// Silver and gold get their own explosion clip, and every other color gets the default one.
    /// </summary>
    public AudioClip GetExplodeSoundEffect(CardPackColor packColor)
    {
        if (packColor == CardPackColor.Silver)
        {
            return this.silverExplodeSoundEffect;
        }
        else if (packColor == CardPackColor.Gold)
        {
            return this.goldExplodeSoundEffect;
        }
        else
        {
            return this.defaultExplodeSoundEffect;
        }
    }
}
