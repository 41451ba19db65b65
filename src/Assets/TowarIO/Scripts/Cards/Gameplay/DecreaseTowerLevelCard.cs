/*
 * Single-target card that, after the inherited warmup, lowers the target tower's level by
 * `levelsToDecrease`. It never lowers the level below `Tower.MIN_LEVEL`. The shrink visual comes
 * from `DecreaseTowerLevelCardBase`.
 */
namespace Assets.TowarIO.Scripts.Cards.Gameplay
{
    using TowarIO.Cards.Behaviours;
    using UnityEngine;

    public class DecreaseTowerLevelCard : DecreaseTowerLevelCardBase
    {
        #region Fields

        [SerializeField, Range(1, 4)]
        protected int levelsToDecrease = 1;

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
            // Level 2 minus 3 gives -1, so the result becomes `Tower.MIN_LEVEL` whenever that is
            // higher.
            target.TowerLevel = Mathf.Max(Tower.MIN_LEVEL, target.TowerLevel - this.levelsToDecrease);

            Destroy(this.gameObject);
        }

        #endregion
    }
}
