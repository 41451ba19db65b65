/*
 * Single-target card whose gameplay runs from the visual path. `activate` destroys its own
 * instance at once. On every client, `animate` starts `activateFury`, which after the warmup calls
 * `activatedBy.ActivateFury` with the target and `speedMultiplier`. In parallel, `animate` places
 * an optional highlight on each of the activator's towers and pulses their models three times. The
 * object is destroyed three seconds after fury starts.
 */
namespace Assets.TowarIO.Scripts.Cards.Gameplay
{
    using System.Collections.Generic;
    using TowarIO.Cards.Behaviours;
    using UnityEngine;

    [ExecuteInEditMode]
    public class FuryCard : CardBehaviourBase
    {
        #region Fields

        [SerializeField, Range(1, 2)]
        protected float speedMultiplier = 1;

        [SerializeField, Range(0, 2)]
        protected float warmupDuration = 0;

        [SerializeField]
        protected float scaleAnimationDuration = .33f;

        [SerializeField]
        protected float scaleAmount = 1.2f;

        [Header("Animation")]
        [SerializeField, Tooltip("Optional")]
        protected GameObject towerHighlightEffect;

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
            // handled via visual effect, so this instance has nothing left to do
            Destroy(this.gameObject);
        }

        protected override void activateVisualEffect()
        {
            this.StartCoroutine(this.animate());
        }

        #region Methods

        private System.Collections.IEnumerator animate()
        {
            // This reference is taken once and reused for every highlight and every burst.
            ICollection<Tower> towers = this.activatedBy.Towers;
            // Started first so the fury timer runs alongside the highlight and pulse animation.
            this.StartCoroutine(this.activateFury());

            if (this.towerHighlightEffect != null)
            {
                foreach (var tower in towers)
                {
                    // Spawned at the tower's position with no parent, so the highlight stays where
                    // the tower stood.
                    Instantiate(this.towerHighlightEffect, tower.transform.position, new Quaternion());
                }
            }

            var targetScale = new Vector3(this.scaleAmount, this.scaleAmount, this.scaleAmount);
            // Each burst grows over one half and shrinks over the other half; 0.33 gives 0.165
            // seconds each way, about 1 second for all three bursts.
            float halfScaleDuration = this.scaleAnimationDuration / 2;

            for (int bursts = 0; bursts < 3; bursts++)
            {
                float t = 0;
                while (t < halfScaleDuration)
                {
                    // Clamping `t` lands the peak exactly on targetScale. The shrink loop then
                    // starts from that value and finishes exactly at scale one.
                    t = Mathf.Min(t + Time.deltaTime, halfScaleDuration);
                    foreach (var tower in towers)
                    {
                        tower.towerModel.transform.localScale = Vector3.Lerp(Vector3.one, targetScale, t / halfScaleDuration);
                    }
                    yield return null;
                }

                while (t > 0)
                {
                    // Clamping at 0 leaves each model at exactly `Vector3.one` between bursts.
                    t = Mathf.Max(t - Time.deltaTime, 0);
                    foreach (var tower in towers)
                    {
                        tower.towerModel.transform.localScale = Vector3.Lerp(Vector3.one, targetScale, t / halfScaleDuration);
                    }
                    yield return null;
                }
            }
        }

        System.Collections.IEnumerator activateFury()
        {
            if (this.warmupDuration > 0)
            {
                yield return new WaitForSeconds(this.warmupDuration);
            }

            var target = this.targetTowers[0];
            this.activatedBy.ActivateFury(target, this.speedMultiplier);

            // Destroying the object also stops the `animate` coroutine, so any bursts still
            // running after warmup plus 3 seconds are cut off.
            yield return new WaitForSeconds(3f);
            Destroy(this.gameObject);
        }

        #endregion
    }
}
