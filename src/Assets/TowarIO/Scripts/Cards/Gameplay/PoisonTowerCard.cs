/*
 * Single-target card that deals `damage` to the target tower every `interval` seconds until
 * `duration` is used up, then destroys itself. It has no visual effect.
 */
namespace Assets.TowarIO.Scripts.Cards.Gameplay
{
    using TowarIO.Cards.Behaviours;

    using UnityEngine;

    public class PoisonTowerCard : CardBehaviourBase
    {
        #region Fields

        [SerializeField, Tooltip("How long the poison effect lasts, in seconds"), Range(0f, 15f)]
        protected float duration = 8f;

        [SerializeField, Tooltip("How often poison is applied, in seconds"), Range(.25f, 1.5f)]
        protected float interval = 1f;

        [SerializeField, Tooltip("Damage each time poison is applied"), Range(1, 10)]
        protected int damage = 3;

        #endregion

        public override int TargetTowersRequired
        {
            get
            {
                return 1;
            }
        }

        protected override void activate()
        {
            this.StartCoroutine(this.damageTower());
        }

        #region Methods

        private System.Collections.IEnumerator damageTower()
        {
            var target = this.targetTowers[0];

            float remainingTime = this.duration;
            // With duration 8 and interval 1 there are 8 ticks of 3, for 24 damage. With interval
            // 1.5 the remaining time goes 8, 6.5, 5, 3.5, 2, 0.5, -1, giving 6 ticks, the last at
            // 9 seconds. A duration of 0 deals nothing.
            while (remainingTime > 0)
            {
                // The wait comes first, so the first damage lands one interval after activation.
                yield return new WaitForSeconds(this.interval);
                remainingTime -= this.interval;
                target.UnitCount -= this.damage;
            }

            Destroy(this.gameObject);
        }

        #endregion

        /// <summary>
        /// Left empty, so the card shows nothing on clients.
        /// </summary>
        protected override void activateVisualEffect()
        {
        }
    }
}
