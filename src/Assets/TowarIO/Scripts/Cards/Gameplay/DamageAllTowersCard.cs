/*
 * Untargeted card that hits every tower on the map. After the optional warmup it subtracts a
 * random amount from each tower's units and may set that tower on fire. Towers whose units fall to
 * zero or below can then be captured with no owner, depending on `maximumDowngrade`. With
 * `damageFriendly` off, towers of the local player and friends are skipped. The visual instance
 * shakes the main camera instead. In the editor, `OnGUI` keeps the damage bounds consistent.
 */
namespace Assets.TowarIO.Scripts.Cards.Gameplay
{
    using TowarIO.Cards.Behaviours;

    using UnityEngine;

    [ExecuteInEditMode]
    public class DamageAllTowersCard : CardBehaviourBase
    {
        #region Fields

        [SerializeField]
        protected int minDamage = 10;

        [SerializeField]
        protected int maxDamage = 10;

        /// <summary>
        /// When false, towers owned by the local player, or by a friend of that player, on the
        /// machine running `activate` are spared.
        /// </summary>
        [SerializeField]
        protected bool damageFriendly = true;

        /// <summary>
        /// `None` never captures. `Neutral` captures any tower at zero or fewer units. Any other
        /// value captures only towers above level 1.
        /// </summary>
        [SerializeField]
        protected DowngradeType maximumDowngrade = DowngradeType.Neutral;

        [SerializeField, Range(0, 2)]
        protected float warmupDuration = 0;

        [Header("Animation")]
        [SerializeField, Range(0, .2f)]
        protected float shakeAmount = .1f;
        [SerializeField]
        protected float shakeDuration = 1.5f;

        [SerializeField, Range(0f, 1f)]
        protected float fireChance;

        #endregion

        public override int TargetTowersRequired
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Runs in the editor too, because of `ExecuteInEditMode`. It forces minDamage to at least
        /// 1 and maxDamage to at least minDamage; for example, min 0 and max 0 become 1 and 1.
        /// </summary>
        private void OnGUI()
        {
            if (this.minDamage < 1)
            {
                this.minDamage = 1;
            }

            if (this.maxDamage < this.minDamage)
            {
                this.maxDamage = this.minDamage;
            }
        }

        protected override void activate()
        {
            this.StartCoroutine(this.damageTower());
        }

        protected override void activateVisualEffect()
        {
            this.StartCoroutine(this.animate());
        }

        #region Methods

        private System.Collections.IEnumerator damageTower()
        {
            if (this.warmupDuration > 0)
            {
                yield return new WaitForSeconds(this.warmupDuration);
            }

            // The player is fetched only when friendly towers are spared; otherwise it stays null,
            // and the `&&` in the loop never dereferences it.
            Player player = null;
            if (!this.damageFriendly)
            {
                player = Player.GetLocalPlayer();
            }

            foreach (var tower in Tower.GetAll())
            {
                if (!this.damageFriendly && (player.Owns(tower) || player.FriendOwns(tower)))
                {
                    continue;
                }

                // The integer `Random.Range` excludes its upper bound, so the +1 makes maxDamage
                // reachable; min 10 and max 12 yield 10, 11 or 12.
                tower.UnitCount -= UnityEngine.Random.Range(this.minDamage, this.maxDamage + 1);
                // A `fireChance` of 0 never ignites a tower, and 0.25 ignites roughly one tower in
                // four.
                if (UnityEngine.Random.value < this.fireChance)
                {
                    TowerFire.ApplyFire(tower, FireType.Fire);
                }

                // The capture check runs after damage and after any fire is applied, and it uses
                // the unit count read back from the tower.
                if (this.maximumDowngrade != DowngradeType.None && tower.UnitCount <= 0)
                {
                    if (this.maximumDowngrade == DowngradeType.Neutral || tower.TowerLevel > 1)
                    {
                        tower.TowerCapture(null);
                    }
                }
            }

            Destroy(this.gameObject);
        }

        System.Collections.IEnumerator animate()
        {
            // The camera position is captured once. Each frame's offset is added to this origin
            // rather than to the current position, so the shake cannot drift.
            var camera = Camera.main;
            var origin = camera.transform.position;
            float t = 0;
            while (t < this.shakeDuration)
            {
                // Yielding first means the first offset appears on the next frame, and `t`
                // accumulates real frame time.
                yield return null;
                t += Time.deltaTime;

                var move = new Vector3(
                    UnityEngine.Random.Range(-this.shakeAmount, this.shakeAmount),
                    UnityEngine.Random.Range(-this.shakeAmount, this.shakeAmount),
                    UnityEngine.Random.Range(-this.shakeAmount, this.shakeAmount));

                camera.transform.position = origin + move;
            }

            // Restores the exact starting position once `shakeDuration` has elapsed.
            camera.transform.position = origin;

            Destroy(this.gameObject);
        }

        #endregion
    }
}
