/*
 * Sets a tower on fire for a limited time. ApplyFire adds one burning component per tower, or, if
 * one exists, raises its fire type and restarts the countdown. While the tower burns it cannot
 * generate units, loses a fixed number of units each second and is captured with an empty id when
 * its units run out, and each unit it spawns may catch fire. When the countdown ends the component
 * removes itself, and OnDestroy turns generation back on and removes the spawn listener.
 */
using UnityEngine;
public class TowerFire : MonoBehaviour {

    private Tower tower;
    private FireType fireType;
    private float secondsRemaining;
    private int damage;
    private ParticleSystem fireEffect;
    private Coroutine burning;

    public static void ApplyFire(Tower target, FireType type = FireType.Fire) {
        if (target == null) {
            return;
        }
        TowerFire existingFire = target.GetComponent<TowerFire>();
        if (existingFire != null) {
            // Fire types are compared by enum order, so applying fire again can raise the type but
            // never lower it.
            if (existingFire.FireType < type) existingFire.FireType = type;
            existingFire.ResetFire();
        }
        else {
            var fire = target.gameObject.AddComponent<TowerFire>();
            // Start runs later, after FireType has already spawned the effect, and then sets the
            // damage and starts burning.
            fire.FireType = type;
        }
    }

    private void Start() {
        tower = GetComponent<Tower>();
        tower.SpawnedUnitEvent.AddListener(onSpawnedUnit);

        if (tower == null) {
            Destroy(this);
            return;
        }

        tower.CanGenerateUnits = false;
        ResetFire();
    }

    private void onSpawnedUnit(Unit unit) {
        // Random.value lies between 0 and 1, so a flammability of 0.3 sets about 30% of spawned
        // units on fire.
        if (Random.value < GameSettings.UnitFlammability) {
            unit.IsOnFire = true;
        }
    }

    public void ResetFire() {
        if (FireType == FireType.Fire) {
            damage = GameSettings.FireDPS;
        }
        else if (FireType == FireType.Napalm) {
            damage = GameSettings.NapalmDPS;
        }
        secondsRemaining = GameSettings.FireDuration;
        // The coroutine starts only once; later resets just refill secondsRemaining, which the
        // running loop reads.
        if (burning == null) {
            burning = StartCoroutine(burn());
        }
    }

    private System.Collections.IEnumerator burn() {
        while(secondsRemaining > 0) {
            yield return new WaitForSeconds(1);
            secondsRemaining--;
            tower.UnitCount -= damage;
            // UnitCount clamps at 0, so this triggers once the units are gone. Capturing with an
            // empty id leaves a level 0 tower with no owner and drops a higher tower by one level.
            if (tower.UnitCount <= 0) {
                tower.TowerCapture("");
            }
        }
        Destroy(this);
    }

    public FireType FireType {
        get { return fireType; }
        set {
            fireType = value;
            if (fireEffect != null) {
                Destroy(fireEffect.gameObject);
            }
            var effectFactory = FindObjectOfType<EffectFactory>();
            if(fireType == FireType.Napalm) {
                fireEffect = effectFactory.GetTowerNapalmInstance(transform);
            }
            else {
                fireEffect = effectFactory.GetTowerFireInstance(transform);
            }
        }
    }

    private void OnDestroy() {
        if (tower != null) {
            tower.SpawnedUnitEvent.RemoveListener(onSpawnedUnit);
            tower.CanGenerateUnits = true;
        }
        if (fireEffect != null) {
            PhotonNetwork.Destroy(fireEffect.gameObject);
        }
    }

}
