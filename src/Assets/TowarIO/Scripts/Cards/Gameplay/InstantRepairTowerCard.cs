/*
 * Single-target card that, after the warmup, adds `units` to the target tower. The visual instance
 * puts the particle effect on the tower at once, waits the warmup, then does one grow-and-shrink
 * pulse to `scaleAmount`. It then resets the scale and destroys itself three seconds later. In the
 * editor, `OnGUI` keeps `units` at 1 or more.
 */
namespace Assets.TowarIO.Scripts.Cards.Gameplay
{
    using TowarIO.Cards.Behaviours;
    using UnityEngine;

    [ExecuteInEditMode]
    public class InstantRepairTowerCard : CardBehaviourBase
    {
        #region Fields

        [SerializeField, Range(0, 2)]
        protected float warmupDuration = 1;

        [SerializeField]
        protected int units = 10;

        [SerializeField, Range(1, 2)]
        protected float scaleAmount = 1.45f;

        [SerializeField, Range(0, 1)]
        protected float scaleDuration = .5f;

        [Header("Animation")]
        [SerializeField]
        protected GameObject particleEffectPrefab;

        #endregion

        public override int TargetTowersRequired
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Runs in the editor because of `ExecuteInEditMode`; a value of 0 or below becomes 1.
        /// </summary>
        private void OnGUI()
        {
            if (this.units < 1)
            {
                this.units = 1;
            }
        }

        protected override void activate()
        {
            this.StartCoroutine(this.repairTower());
        }

        protected override void activateVisualEffect()
        {
            this.StartCoroutine(this.animate());
        }

        #region Methods

        private System.Collections.IEnumerator repairTower()
        {
            if (this.warmupDuration > 0)
            {
                yield return new WaitForSeconds(this.warmupDuration);
            }

            this.targetTowers[0].UnitCount += this.units;
            Destroy(this.gameObject);
        }

        System.Collections.IEnumerator animate()
        {
            var target = this.targetTowers[0];
            Instantiate(this.particleEffectPrefab, target.transform);

            // Matches the gameplay delay, so the pulse starts when the repair lands.
            yield return new WaitForSeconds(this.warmupDuration);

            var targetScale = new Vector3(this.scaleAmount, this.scaleAmount, this.scaleAmount);
            float t = 0;
            // A `scaleDuration` of 0.5 gives 0.25 seconds growing and 0.25 seconds shrinking.
            var halfScaleDuration = this.scaleDuration / 2;
            while (t < halfScaleDuration)
            {
                // `t` may overshoot the half duration or end below 0; `Lerp` clamps the fraction,
                // and the line after the loops restores scale one exactly.
                t += Time.deltaTime;
                target.towerModel.transform.localScale = Vector3.Lerp(Vector3.one, targetScale, t / halfScaleDuration);
                yield return null;
            }

            while (t > 0)
            {
                t -= Time.deltaTime;
                target.towerModel.transform.localScale = Vector3.Lerp(Vector3.one, targetScale, t / halfScaleDuration);
                yield return null;
            }

            target.towerModel.transform.localScale = Vector3.one;
            yield return new WaitForSeconds(3f);
            Destroy(this.gameObject);
        }

        #endregion
    }
}
