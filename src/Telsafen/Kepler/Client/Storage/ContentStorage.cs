/*
 * Stores skin unlock flags in PlayerPrefs, one integer per skin, where 1 means unlocked and the
 * default is 0. Every write is announced through a shared UnityEvent. IsSkinUnlocked and
 * UnlockSkin map a Skin value onto the matching property. DisableInterstitialAds combines purchase
 * flags from GameplayStorage with most of these unlocks.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Telsafen.Kepler.Client.Storage
{
    public static class ContentStorage
    {
        /// <summary>
        /// Listeners are added to this single instance. It fires on every setter call, including
        /// calls that store the value already present.
        /// </summary>
        public static UnityEvent UnlockChangedEvent
        {
            get { return unlockChangedEvent; }
        }

        private static UnityEvent unlockChangedEvent = new UnityEvent();

        /// <summary>
        /// PlayerPrefs keys; renaming one makes previously stored unlocks read as locked.
        /// </summary>
        private const string zombieSkin = "zombieSkin";
        private const string xmasSkin = "xmasSkin";
        private const string hipsterSkin = "hipsterSkin";
        private const string vampireSkin = "vampireSkin";
        private const string pirateSkin = "pirateSkin";

        public static bool ZombieSkinUnlocked
        {
            get { return PlayerPrefs.GetInt(zombieSkin, 0) == 1; }
            set { saveSkinUnlockState(zombieSkin, value); }
        }
        
        public static bool XmasSkinUnlocked
        {
            get { return PlayerPrefs.GetInt(xmasSkin, 0) == 1; }
            set { saveSkinUnlockState(xmasSkin, value); }
        }
        
        public static bool HipsterSkinUnlocked
        {
            get { return PlayerPrefs.GetInt(hipsterSkin, 0) == 1; }
            set { saveSkinUnlockState(hipsterSkin, value); }
        }
        
        public static bool VampireSkinUnlocked
        {
            get { return PlayerPrefs.GetInt(vampireSkin, 0) == 1; }
            set { saveSkinUnlockState(vampireSkin, value); }
        }
        
        public static bool PirateSkinUnlocked
        {
            get { return PlayerPrefs.GetInt(pirateSkin, 0) == 1; }
            set { saveSkinUnlockState(pirateSkin, value); }
        }

        /// <summary>
        /// Writes 1 or 0 before invoking the event, so listeners that read the properties see the
        /// new value.
        /// </summary>
        private static void saveSkinUnlockState(string key, bool unlocked)
        {
            if (unlocked)
            {
                PlayerPrefs.SetInt(key, 1);
            }
            else
            {
                PlayerPrefs.SetInt(key, 0);
            }
            unlockChangedEvent.Invoke();
        }

        /// <summary>
        /// Any Skin value not checked here reads as locked.
        /// </summary>
        public static bool IsSkinUnlocked(Skin skin)
        {
            if (skin == Skin.Zombie)
            {
                return ZombieSkinUnlocked;
            }
            if (skin == Skin.Xmas)
            {
                return XmasSkinUnlocked;
            }
            if (skin == Skin.Hipster)
            {
                return HipsterSkinUnlocked;
            }
            if (skin == Skin.Vampire)
            {
                return VampireSkinUnlocked;
            }
            if (skin == Skin.Pirate)
            {
                return PirateSkinUnlocked;
            }
            return false;
        }

        /// <summary>
        /// Only ever sets a flag to true; a Skin value not checked here changes nothing and fires
        /// no event.
        /// </summary>
        public static void UnlockSkin(Skin skin)
        {
            if (skin == Skin.Zombie)
            {
                ZombieSkinUnlocked = true;
            }
            if (skin == Skin.Xmas)
            {
                XmasSkinUnlocked = true;
            }
            if (skin == Skin.Hipster)
            {
                HipsterSkinUnlocked = true;
            }
            if (skin == Skin.Vampire)
            {
                VampireSkinUnlocked = true;
            }
            if (skin == Skin.Pirate)
            {
                PirateSkinUnlocked = true;
            }
        }

        /// <summary>
        /// True after any skin or card-pack purchase, or when the Xmas, Hipster, Vampire or Pirate
        /// skin is unlocked; the Zombie unlock does not count here.
        /// </summary>
        public static bool DisableInterstitialAds
        {
            get
            {
                return GameplayStorage.HasPurchasedASkin 
                    || GameplayStorage.HasPurchasedACardPack
                    || XmasSkinUnlocked 
                    || HipsterSkinUnlocked
                    || VampireSkinUnlocked
                    || PirateSkinUnlocked;
            }
        }
    }
}
