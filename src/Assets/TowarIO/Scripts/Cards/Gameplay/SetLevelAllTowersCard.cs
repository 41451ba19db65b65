/*
 * Untargeted card that, after the warmup, sets every tower returned by `Tower.GetAll` to one level
 * below the inspector value. The visual instance places its particle effect under the main camera
 * and destroys itself three seconds later.
 */
namespace Assets.TowarIO.Scripts.Cards.Gameplay
{
    using TowarIO.Cards.Behaviours;
    using UnityEngine;

    public class SetLevelAllTowersCard : CardBehaviourBase
    {
        #region Fields

        [SerializeField, Range(1, 5)]
        protected int towerLevel;

        [SerializeField, Range(0, 2)]
        protected float warmupDuration = 0;

        [Header("Animation")]
        [SerializeField]
        protected GameObject particleEffectPrefab;

        #endregion

        public override int TargetTowersRequired
        {
            get
            {
                return 0;
            }
        }

        protected override void activate()
        {
            this.StartCoroutine(this.setTowerLevel());
        }

        protected override void activateVisualEffect()
        {
            this.StartCoroutine(this.animate());
        }

        #region Methods

        System.Collections.IEnumerator setTowerLevel()
        {
            if (this.warmupDuration > 0)
            {
                yield return new WaitForSeconds(this.warmupDuration);
            }

            var towers = Tower.GetAll();
            foreach (var tower in towers)
            {
                // The value written is one less than the inspector setting; a `towerLevel` of 3
                // writes 2.
                tower.TowerLevel = this.towerLevel - 1;
            }

            Destroy(this.gameObject);
        }

        System.Collections.IEnumerator animate()
        {
            // Parented to the main camera so the effect stays in view as the camera moves.
            Instantiate(this.particleEffectPrefab, Camera.main.transform);

            yield return new WaitForSeconds(3f);
            Destroy(this.gameObject);
        }

        #endregion
    }
}
