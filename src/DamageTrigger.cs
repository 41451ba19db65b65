/*
 * Applies a fixed amount of damage to IHealth components touched by this trigger, then reports
 * each hit and each resulting kill through serialized DamageEvents. In non-continuous modes, the
 * enter callbacks (3D and 2D, trigger and collision) feed applyDamage. In ContinuousMultiTarget
 * mode, only the stay callbacks do. The `hit` set, together with the inherited ignore lists,
 * decides who may be damaged.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class DamageTrigger : Trigger, IDamage
{
    /// <summary>
    /// In code terms, SingleTarget destroys this GameObject after its first hit. SingleTargetLinger
    /// stays alive but damages nothing more once `hit` holds a target. MultiTarget damages each
    /// target once. ContinuousMultiTarget damages on every stay callback.
    /// </summary>
    public enum DamageMode
    {
        [Tooltip ("This trigger is removed immediately after hitting the first target")]
        SingleTarget,
        [Tooltip ("This trigger is removed immediately after hitting the first target")]
        SingleTargetLinger,
        [Tooltip ("This trigger is removed immediately after hitting the first target")]
        MultiTarget,
        ContinuousMultiTarget
    }

    [SerializeField]
    private DamageEvent damageEvent = new DamageEvent ();

    [SerializeField]
    private DamageEvent killEvent = new DamageEvent ();

    public DamageMode mode = DamageMode.MultiTarget;

    [SerializeField]
    private int damage = 1;
    /// <summary>
    /// Records already-damaged targets so that non-continuous modes hit each IHealth at most once.
    /// Continuous mode never adds to this set.
    /// </summary>
    protected HashSet<IHealth> hit = new HashSet<IHealth> ();

    public DamageEvent DamageEvent { get { return damageEvent; } }

    public DamageEvent KillEvent { get { return killEvent; } }

    public int Damage { get { return damage; } set { damage = value; } }

    /// <summary>
    /// The enter callbacks act only outside continuous mode, which prevents a target from being
    /// damaged on both enter and stay.
    /// </summary>
    protected virtual void OnCollisionEnter (Collision collision)
    {
        if (mode != DamageMode.ContinuousMultiTarget)
        {
            IHealth target = collision.collider.GetComponent<IHealth> ();
            applyDamage (target);
        }
    }

    protected virtual void OnCollisionEnter2D (Collision2D collision)
    {
        if (mode != DamageMode.ContinuousMultiTarget)
        {
            IHealth target = collision.collider.GetComponent<IHealth> ();
            applyDamage (target);
        }
    }

    protected virtual void OnTriggerEnter (Collider other)
    {
        if (mode != DamageMode.ContinuousMultiTarget)
        {
            IHealth target = other.GetComponent<IHealth> ();
            applyDamage (target);
        }
    }

    protected virtual void OnTriggerEnter2D (Collider2D collision)
    {
        if (mode != DamageMode.ContinuousMultiTarget)
        {
            IHealth target = collision.GetComponent<IHealth> ();
            applyDamage (target);
        }
    }

    /// <summary>
    /// The stay callbacks run on every physics step while contact lasts, so continuous mode applies
    /// `damage` once per step.
    /// </summary>
    protected virtual void OnTriggerStay (Collider other)
    {
        if (mode == DamageMode.ContinuousMultiTarget)
        {
            IHealth target = other.GetComponent<IHealth> ();
            applyDamage (target);
        }
    }

    protected virtual void OnTriggerStay2D (Collider2D collision)
    {
        if (mode == DamageMode.ContinuousMultiTarget)
        {
            IHealth target = collision.GetComponent<IHealth> ();
            applyDamage (target);
        }
    }

    protected virtual void OnCollisionStay (Collision collision)
    {
        if (mode == DamageMode.ContinuousMultiTarget)
        {
            // Unlike the enter handlers, the collision stay handlers look up IHealth on
            // collision.gameObject rather than on the collider.
            IHealth target = collision.gameObject.GetComponent<IHealth> ();
            applyDamage (target);
        }
    }

    protected virtual void OnCollisionStay2D (Collision2D collision)
    {
        if (mode == DamageMode.ContinuousMultiTarget)
        {
            IHealth target = collision.gameObject.GetComponent<IHealth> ();
            applyDamage (target);
        }
    }

    private void applyDamage (IHealth target)
    {
        // Nothing happens for a missing IHealth, for a single-target trigger that has already hit
        // something, for an ignored tag or object, or for a target hit before.
        if (target == null ||
            ((mode == DamageMode.SingleTarget || mode == DamageMode.SingleTargetLinger) && hit.Count > 0) ||
            ignoreTagsHash.Contains (target.Tag) ||
            ignoreObjects.Contains (target.GameObject) ||
            hit.Contains (target))
            return;


        target.ApplyDamage (damage);

        // Destroy is deferred until the end of the frame, so the lines below still record the hit
        // and fire the events.
        if (mode == DamageMode.SingleTarget)
            Destroy (gameObject);
        if (mode != DamageMode.ContinuousMultiTarget)
            hit.Add (target);


        damageEvent.Invoke (this, target, damage);
        // HP is read after damage has been applied. For example, 1 HP hit for 1 damage gives 0, so
        // killEvent fires right after damageEvent.
        if (target.HP <= 0)
            killEvent.Invoke (this, target, damage);
    }
}

/// <summary>
/// The event passes the damage source, the damaged target and the amount dealt, in that order.
/// </summary>
[System.Serializable]
public class DamageEvent : UnityEvent<IDamage,IHealth,int>
{
}
