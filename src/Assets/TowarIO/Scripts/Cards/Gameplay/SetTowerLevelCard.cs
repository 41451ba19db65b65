/*
 * Single-target card that, after the inherited warmup, writes a fixed level to the target tower,
 * so it can raise or lower it. It reuses the pulse visual of `IncreaseTowerLevelCardBase`.
 */
namespace Assets.TowarIO.Scripts.Cards.Gameplay
{
    using TowarIO.Cards.Behaviours;
    using UnityEngine;

    public class SetTowerLevelCard : IncreaseTowerLevelCardBase
    {
        #region Fields

        [SerializeField, Range(1, 5)]
        protected int towerLevel;

        #endregion

        protected override void activate()
        {
            this.StartCoroutine(this.setTowerLevel());
        }

        #region Methods

        System.Collections.IEnumerator setTowerLevel()
        {
            if (this.warmupDuration > 0)
            {
                yield return new WaitForSeconds(this.warmupDuration);
            }

            var target = this.targetTowers[0];
            // Written directly with no clamp; a `towerLevel` of 1 writes 0 whatever the tower's
            // current level.
            target.TowerLevel = this.towerLevel - 1;

            Destroy(this.gameObject);
        }

        #endregion
    }
}
