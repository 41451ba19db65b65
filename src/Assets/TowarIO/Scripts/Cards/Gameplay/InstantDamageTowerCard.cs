/*
 * Single-target card that, after the warmup, removes a fixed number of units from the target.
 * Depending on `maximumDowngrade`, it may then capture the tower with no owner if its units reach
 * zero or below. The visual instance shows a warmup effect, then an impact effect at 80% of the
 * warmup, and lives three seconds longer. In the editor, `OnGUI` keeps `damage` at 1 or more.
 */
namespace Assets.TowarIO.Scripts.Cards.Gameplay
{
    using TowarIO.Cards.Behaviours;
    using UnityEngine;

    [ExecuteInEditMode]
    public class InstantDamageTowerCard : CardBehaviourBase
    {
        #region Fields

        [SerializeField]
        protected int damage = 40;

        [SerializeField, Range(0, 2)]
        protected float warmupDuration = 0;

        [SerializeField]
        protected DowngradeType maximumDowngrade;

        [Header("Animation")]
        [SerializeField]
        protected GameObject warmupEffectPrefab;
        [SerializeField]
        protected GameObject impactEffectPrefab;

        #endregion

        public override int TargetTowersRequired
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Runs in the editor because of `ExecuteInEditMode`; a damage of 0 or below is raised to
        /// 1.
        /// </summary>
        private void OnGUI()
        {
            if (this.damage < 1)
            {
                this.damage = 1;
            }
        }

        protected override void activate()
        {
            this.StartCoroutine(this.damageTower());
        }

        protected override void activateVisualEffect()
        {
            this.StartCoroutine(this.animate());
        }

        #region Methods

        private System.Collections.IEnumerator damageTower()
        {
            if (this.warmupDuration > 0)
            {
                yield return new WaitForSeconds(this.warmupDuration);
            }

            var target = this.targetTowers[0];
            // For example, 30 units minus 40 damage reaches zero or below, which makes the tower
            // eligible for capture.
            target.UnitCount -= this.damage;

            // `None` never captures. `Neutral` captures whatever the level. Other values capture
            // only towers above level 1.
            if (this.maximumDowngrade != DowngradeType.None && target.UnitCount <= 0)
            {
                if (this.maximumDowngrade == DowngradeType.Neutral || target.TowerLevel > 1)
                {
                    target.TowerCapture(null);
                }
            }

            Destroy(this.gameObject);
        }

        System.Collections.IEnumerator animate()
        {
            var target = this.targetTowers[0];

            if (this.warmupEffectPrefab != null)
            {
                Instantiate(this.warmupEffectPrefab, target.transform);
            }

            // With a 1-second warmup, the impact shows at 0.8 seconds and the damage lands at 1
            // second.
            yield return new WaitForSeconds(this.warmupDuration * .8f);

            if (this.impactEffectPrefab != null)
            {
                Instantiate(this.impactEffectPrefab, target.transform);
            }

            yield return new WaitForSeconds(3f);
            Destroy(this.gameObject);
        }

        #endregion
    }
}
