/*
 * Holds inspector-assigned audio clips and player and tower sprite arrays for other scripts.
 */
using UnityEngine;

namespace Telsafen.Kepler.Client.Storage
{
    public class Gameplay : MonoBehaviour
    {
        public AudioClip[] audioClips;
        public Sprite[] playerIcon;
        public Sprite[] playerIconColor;
        public Sprite[] towerIcon;
        public Sprite[] towerIconColor;
    }
}
