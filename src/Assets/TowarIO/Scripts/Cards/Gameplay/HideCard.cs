/*
 * Untargeted card whose effect exists only on the activating player's machine. The gameplay
 * instance changes nothing and just waits out warmup plus duration before destroying itself. The
 * visual instance on each client sets `HideCountBelowUnits` for `duration` seconds, but only if
 * the activator is the local player there. Both coroutines are virtual so subclasses can change
 * what is hidden.
 */
namespace Assets.TowarIO.Scripts.Cards.Gameplay
{
    using TowarIO.Cards.Behaviours;
    using UnityEngine;

    public class HideCard : CardBehaviourBase
    {
        #region Fields

        [SerializeField, Range(0, 2)]
        protected float warmupDuration = 1;

        [SerializeField]
        protected float duration = 30;

        #endregion

        public override int TargetTowersRequired
        {
            get
            {
                return 0;
            }
        }

        protected override void activate()
        {
            this.StartCoroutine(this.applyEffect());
        }

        protected override void activateVisualEffect()
        {
            this.StartCoroutine(this.animate());
        }

        #region Methods

        /// <summary>
        /// Only sets the object's lifetime; for example, warmup 1 and duration 30 give 31 seconds.
        /// </summary>
        protected virtual System.Collections.IEnumerator applyEffect()
        {
            if (this.warmupDuration > 0)
            {
                yield return new WaitForSeconds(this.warmupDuration);
            }

            yield return new WaitForSeconds(this.duration);

            Destroy(this.gameObject);
        }

        protected virtual System.Collections.IEnumerator animate()
        {
            if (this.warmupDuration > 0)
            {
                yield return new WaitForSeconds(this.warmupDuration);
            }

            // Other clients skip the flag and only wait; with warmup 1 and duration 30, the flag
            // is set at 1 second and cleared at 31.
            if (this.activatedBy.IsLocalPlayer)
            {
                this.activatedBy.HideCountBelowUnits = true;
            }

            yield return new WaitForSeconds(this.duration);

            if (this.activatedBy.IsLocalPlayer)
            {
                this.activatedBy.HideCountBelowUnits = false;
            }

            Destroy(this.gameObject);
        }

        #endregion
    }
}
