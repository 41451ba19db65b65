/*
 * Single-target card that, after the inherited warmup, raises the target tower's level by
 * `levelsToIncrease`. It never raises the level above `Tower.MAX_LEVEL`. The pulse visual comes
 * from `IncreaseTowerLevelCardBase`.
 */
namespace Assets.TowarIO.Scripts.Cards.Gameplay
{
    using TowarIO.Cards.Behaviours;
    using UnityEngine;

    public class IncreaseTowerLevelCard : IncreaseTowerLevelCardBase
    {
        #region Fields

        [SerializeField, Range(1, 4)]
        protected int levelsToIncrease = 1;

        #endregion

        protected override void activate()
        {
            this.StartCoroutine(this.setTowerLevel());
        }

        #region Methods

        protected virtual System.Collections.IEnumerator setTowerLevel()
        {
            if (this.warmupDuration > 0)
            {
                yield return new WaitForSeconds(this.warmupDuration);
            }

            var target = this.targetTowers[0];
            // Level 3 plus 2 gives 5, which becomes `Tower.MAX_LEVEL` whenever that is lower.
            target.TowerLevel = Mathf.Min(Tower.MAX_LEVEL, target.TowerLevel + this.levelsToIncrease);

            Destroy(this.gameObject);
        }

        #endregion
    }
}
