/*
 * Drives an alliance-request banner whose animator, name texts and notification image are wired in
 * the inspector and exposed through properties. Start looks up the scene's Ui object once. Accept
 * passes the acceptance to that Ui. Both Accept and Decline then fire the hide animation trigger
 * and schedule the banner's own GameObject for destruction shortly afterwards, so the animation
 * can begin before the object disappears.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telsafen.Kepler.Client.Alliance
{
    public class AllianceBannerButton : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Trigger parameter name that must exist in the banner's Animator controller for Accept
        /// and Decline to play the hide animation.
        /// </summary>
        public const string HideTrigger = "Hide";

        /// <summary>
        /// Seconds between firing the hide trigger and destroying the banner; a hide clip longer
        /// than this is cut off when the object goes.
        /// </summary>
        private const float BannerDestroyTime = .15f; 
        #endregion

        #region Fields

        [SerializeField]
        private Animator anim;
        [SerializeField]
        private Text firstPlayerName;
        [SerializeField]
        private Text secondPlayerName;
        [SerializeField]
        private Image notificationImage;
        [SerializeField]
        private Sprite[] notificationSprite;

        private string outUserId;
        private string inUserId;
        private Ui ui;
        #endregion

        #region Properties

        public Animator Anim
        {
            get
            {
                return this.anim;
            }

            set
            {
                this.anim = value;
            }
        }

        public string OutPhotonUserId
        {
            get
            {
                return this.outUserId;
            }

            set
            {
                this.outUserId = value;
            }
        }

        public Text FirstPlayerName
        {
            get
            {
                return this.firstPlayerName;
            }

            set
            {
                this.firstPlayerName = value;
            }
        }

        public Text SecondPlayerName
        {
            get
            {
                return this.secondPlayerName;
            }

            set
            {
                this.secondPlayerName = value;
            }
        }

        public Image NotificationImage
        {
            get
            {
                return this.notificationImage;
            }

            set
            {
                this.notificationImage = value;
            }
        }

        public Sprite[] NotificationSprite
        {
            get
            {
                return this.notificationSprite;
            }

            set
            {
                this.notificationSprite = value;
            }
        }

        #endregion

        #region MonoBehaviour Messages

        private void Start()
        {
            // Accept depends on this lookup, so calling Accept before Start has run, or with no Ui
            // in the scene, leaves ui null and throws.
            ui = Ui.FindObjectOfType<Ui>();
        }

        #endregion

        #region Public Methods

        public void Accept()
        {
            // The acceptance is sent before the banner hides; Decline sends nothing, so a declined
            // request only disappears locally.
            ui.AcceptAlliance();
            this.anim.SetTrigger(AllianceBannerButton.HideTrigger);
            DestroyPanel();
            
        }

        public void Decline()
        {
            this.anim.SetTrigger(AllianceBannerButton.HideTrigger);
            DestroyPanel();
            
        }

        public void DestroyPanel()
        {
            // Destroy with a delay returns at once and removes the whole GameObject after
            // BannerDestroyTime seconds.
            Object.Destroy(this.gameObject, AllianceBannerButton.BannerDestroyTime);
        }

        #endregion
    }
}
