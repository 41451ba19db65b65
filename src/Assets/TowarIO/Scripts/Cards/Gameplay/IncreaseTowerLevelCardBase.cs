/*
 * Shared base for single-target cards that raise or set a tower's level, supplying only the
 * visual. It pulses the target's model three times, each pulse larger than the last. It then adds
 * an optional particle effect, resets the scale and destroys the object three seconds later.
 * Subclasses supply the gameplay `activate`.
 */
namespace Assets.TowarIO.Scripts.Cards.Gameplay
{
    using TowarIO.Cards.Behaviours;
    using UnityEngine;

    public abstract class IncreaseTowerLevelCardBase : CardBehaviourBase
    {
        #region Fields

        [SerializeField, Range(0, 2)]
        protected float warmupDuration = 1;

        [SerializeField, Range(1, 2)]
        protected float scaleAmount = 1.2f;

        [SerializeField, Range(0, 1)]
        protected float scaleDuration = .33f;

        [Header("Animation")]
        [SerializeField, Tooltip("Optional")]
        protected GameObject particleEffectPrefab;

        #endregion

        public override int TargetTowersRequired
        {
            get
            {
                return 1;
            }
        }

        protected override void activateVisualEffect()
        {
            this.StartCoroutine(this.animate());
        }

        #region Methods

        System.Collections.IEnumerator animate()
        {
            var target = this.targetTowers[0];
            // Each pulse grows over half of `scaleDuration` and shrinks over the other half; 0.33
            // gives about 1 second for three pulses. This timing is independent of
            // `warmupDuration`.
            var halfScaleDuration = this.scaleDuration / 2;

            var targetScale = Vector3.one;
            for (int i = 0; i < 3; i++)
            {
                // Compounds each pass; a `scaleAmount` of 1.2 peaks at 1.2, then 1.44, then 1.728.
                targetScale *= this.scaleAmount;

                float t = 0;
                while (t < halfScaleDuration)
                {
                    // `t` is not clamped, so it can overshoot or end slightly below 0. `Lerp`
                    // clamps the fraction, and the reset after the loop restores exact scale one.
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
            }

            if (this.particleEffectPrefab != null)
            {
                Instantiate(this.particleEffectPrefab, target.transform);
            }

            // Makes sure the model ends at full size whatever frame timing left behind.
            target.towerModel.transform.localScale = Vector3.one;

            yield return new WaitForSeconds(3f);
            Destroy(this.gameObject);
        }

        #endregion
    }
}
