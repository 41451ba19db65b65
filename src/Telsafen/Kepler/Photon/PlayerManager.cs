/*
 * Switches the player's UI, camera and card activation panel on only for the instance whose
 * PhotonView belongs to this client, and stores that instance in a static field; every remote copy
 * has the same three objects switched off.
 */
using UnityEngine;

namespace Telsafen.Kepler.Photon
{
    /// <summary>
    /// Player manager.
    /// </summary>
    public class PlayerManager : global::Photon.PunBehaviour
    {
        #region Public Fields

        /// <summary>
        /// The local player instance. Use this to know if the local player is represented in the Scene
        /// </summary>
        [Tooltip("The local player instance. Use this to know if the local player is represented in the Scene")]
        public static GameObject LocalPlayerInstance;
        #endregion

        #region Serialize Fields

        [SerializeField]
        private GameObject ui;

        [SerializeField]
        private CardActivationPanel cardActivationPanel;

        [SerializeField]
        private GameObject _camera;
        #endregion

        #region Private Fields

        void Awake()
        {
            if (photonView.isMine)
            {
                // Static, so it holds whichever local player instance last ran Awake.
                LocalPlayerInstance = this.gameObject;
                ui.SetActive(true);
                _camera.SetActive(true);
                cardActivationPanel.gameObject.SetActive(true);
            }
            else
            {
                // Hiding remote copies' UI and camera leaves each client showing only its own
                // player's view.
                ui.SetActive(false);
                _camera.SetActive(false);
                cardActivationPanel.gameObject.SetActive(false);
            }
        }
        #endregion
    }
}
