/*
 * HideCard variant whose visual also hides the tower counts. It inherits HideCard's timing and
 * gameplay `applyEffect`.
 */
namespace Assets.TowarIO.Scripts.Cards.Gameplay
{
    using TowarIO.Cards.Behaviours;
    using UnityEngine;

    public class StealthCard : HideCard
    {
        #region Methods

        protected override System.Collections.IEnumerator animate()
        {
            if (this.warmupDuration > 0)
            {
                yield return new WaitForSeconds(this.warmupDuration);
            }

            // Only the activator's own client sets the flags.
            if (this.activatedBy.IsLocalPlayer)
            {
                this.activatedBy.HideCountBelowUnits = true;
                this.activatedBy.HideCountBelowTowers = true;
            }

            yield return new WaitForSeconds(this.duration);

            if (this.activatedBy.IsLocalPlayer)
            {
                // Both flags clear together once `duration` has passed.
                this.activatedBy.HideCountBelowUnits = false;
                this.activatedBy.HideCountBelowTowers = false;
            }

            Destroy(this.gameObject);
        }

        #endregion
    }
}
