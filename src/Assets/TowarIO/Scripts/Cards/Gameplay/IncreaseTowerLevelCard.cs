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
            var desiredLevel = Mathf.Min(4, target.TowerLevel + this.levelsToIncrease);
            target.TowerLevel = desiredLevel;

            Destroy(this.gameObject);
        }

        #endregion
    }
}
