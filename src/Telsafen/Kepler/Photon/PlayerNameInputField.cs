using Telsafen.Kepler.Client.Storage;
using UnityEngine;
using UnityEngine.UI;

namespace Telsafen.Kepler.Photon
{
    /// <summary>
    /// Component for handling the player name input field.
    /// </summary>
    [RequireComponent(typeof(InputField))]
    public class PlayerNameInputField : MonoBehaviour
    {
        /// <summary>
        /// Starting name for player.
        /// </summary>
        public const string DEFAULT_NAME = "Player";

        /// <summary>
        /// Input field.
        /// </summary>
        private InputField inputField;

        /// <summary>
        /// Awake this instance.
        /// </summary>
        void Awake()
        {
            inputField = GetComponent<InputField>();

            string name = GameplayStorage.PlayerName;

            if (string.IsNullOrEmpty(name))
            {
                name = DEFAULT_NAME;
            }

            if (inputField != null)
            {
                // sets the name int the gui inputfield to be what we saved from the settings
                inputField.text = name;
            }

            PhotonNetwork.playerName = name;

            GameplayStorage.PlayerNameChangedEvent.AddListener(SetPlayerName);
        }

        /// <summary>
        /// Sets the name of the player. Default name assigned when no name has been set.
        /// </summary>
        /// <param name="value">Value.</param>
        public void SetPlayerName(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                value = DEFAULT_NAME;
            }

            PhotonNetwork.playerName = value;

            GameplayStorage.PlayerName = value;

            if (inputField != null)
            {
                inputField.text = value;
            }
        }

        /// <summary>
        /// Callback when destroying this instance.
        /// </summary>
        protected void OnDestroy()
        {
            GameplayStorage.PlayerNameChangedEvent.RemoveListener(SetPlayerName);
        }
    }
}
