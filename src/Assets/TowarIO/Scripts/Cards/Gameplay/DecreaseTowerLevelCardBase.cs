/*
 * Shared base for cards that lower a tower's level. It requires one target and supplies the visual
 * only. The visual puts an optional particle effect on the target and shrinks the tower model
 * toward `scaleAmount` over `warmupDuration`. It then snaps the model back to full size and
 * destroys the object three seconds later. Subclasses supply the gameplay `activate`.
 */
namespace Assets.TowarIO.Scripts.Cards.Gameplay
{
    using TowarIO.Cards.Behaviours;
    using UnityEngine;

    public abstract class DecreaseTowerLevelCardBase : CardBehaviourBase
    {
        #region Fields

        /// <summary>
        /// Used both as the subclass's delay before the level change and as the length of the
        /// shrink here, so the two finish together.
        /// </summary>
        [SerializeField, Range(0, 2)]
        protected float warmupDuration = 1;

        /// <summary>
        /// Uniform scale the model reaches at the end of the shrink; 0.8 means 80% of full size.
        /// </summary>
        [SerializeField, Range(1, 2)]
        protected float scaleAmount = .8f;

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
            if (this.particleEffectPrefab != null)
            {
                Instantiate(this.particleEffectPrefab, target.transform);
            }

            var targetScale = new Vector3(this.scaleAmount, this.scaleAmount, this.scaleAmount);

            float t = 0;
            // A zero warmup skips the loop entirely, which also avoids dividing by zero below.
            while (t < this.warmupDuration)
            {
                t += Time.deltaTime;
                // On the last frame `t / warmupDuration` can exceed 1; `Vector3.Lerp` clamps it,
                // so the scale stops at targetScale.
                target.towerModel.transform.localScale = Vector3.Lerp(Vector3.one, targetScale, t / this.warmupDuration);
                yield return null;
            }

            // The model is reset to full size the moment the shrink ends.
            target.towerModel.transform.localScale = Vector3.one;

            yield return new WaitForSeconds(3f);
            Destroy(this.gameObject);
        }

        #endregion
    }
}
