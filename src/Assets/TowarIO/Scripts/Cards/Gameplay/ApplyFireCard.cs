/*
 * Single-target card that sets its target tower on fire. The gameplay instance waits
 * `warmupDuration`, calls `TowerFire.ApplyFire` with the configured `fireType`, then destroys
 * itself. The visual instance puts the smoke prefab on the same tower right away and keeps its own
 * object alive for the warmup plus three seconds.
 */
namespace Assets.TowarIO.Scripts.Cards.Gameplay
{
    using TowarIO.Cards.Behaviours;
    using UnityEngine;

    [ExecuteInEditMode]
    public class ApplyFireCard : CardBehaviourBase
    {
        #region Fields

        [SerializeField, Range(0, 2)]
        protected float warmupDuration = 0;

        [SerializeField]
        protected FireType fireType;

        [Header("Animation")]
        [SerializeField]
        protected GameObject smokeEffectPrefab;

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
            this.StartCoroutine(this.applyFire());
        }

        protected override void activateVisualEffect()
        {
            this.StartCoroutine(this.animate());
        }

        #region Methods

        private System.Collections.IEnumerator applyFire()
        {
            if (this.warmupDuration > 0)
            {
                yield return new WaitForSeconds(this.warmupDuration);
            }

            // Index 0 is present because `TargetTowersRequired` is 1, and `getCardEffect` rejects
            // any other target count.
            var target = this.targetTowers[0];
            TowerFire.ApplyFire(target, this.fireType);

            Destroy(this.gameObject);
        }

        System.Collections.IEnumerator animate()
        {
            var target = this.targetTowers[0];
            // Parented to the tower's transform, so the smoke moves with that tower.
            Instantiate(this.smokeEffectPrefab, target.transform);

            // The visual object lives for warmup plus 3 seconds; a 1-second warmup gives 4
            // seconds.
            yield return new WaitForSeconds(this.warmupDuration);
            yield return new WaitForSeconds(3f);
            Destroy(this.gameObject);
        }

        #endregion
    }
}
