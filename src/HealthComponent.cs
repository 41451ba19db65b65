/*
 * Stores hit points capped at maxHP and reports changes through three events. ApplyDamage goes
 * through the HP setter, so healthChangeEvent and a possible deathEvent fire before
 * takeDamageEvent.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using Assets.AlteRia.Scripts.Gameplay;

public class HealthComponent : MonoBehaviour, IHealth
{
    [SerializeField]
    private int hp = 10, maxHP = 10;
    
    [SerializeField]
    private HealthIntEvent healthChangeEvent = new HealthIntEvent ();

    [SerializeField]
    private HealthIntEvent takeDamageEvent = new HealthIntEvent ();

    [SerializeField]
    private HealthEvent deathEvent = new HealthEvent ();

    [SerializeField]
    private List<IDamageResistance> resistances;

    public HealthIntEvent HealthChangeEvent { get { return healthChangeEvent; } }

    public HealthIntEvent TakeDamageEvent { get { return takeDamageEvent; } }

    public HealthEvent DeathEvent { get { return deathEvent; } }

    /// <summary>
    /// Only the upper bound is enforced, so hp can fall below zero after damage.
    /// </summary>
    protected virtual void clampHP ()
    {
        if (hp > maxHP)
            hp = maxHP;
    }

    public int ApplyDamage (int damage)
    {
        if (resistances != null)
            throw new System.NotImplementedException ();


        // Using the property instead of the field is what triggers the change and death events.
        HP -= damage;
        takeDamageEvent.Invoke (this, damage);
        return hp;
    }

    public int HP
    {
        get { return hp; }
        set
        {
            bool wasAlive = IsAlive;
            hp = value;
            clampHP ();
            healthChangeEvent.Invoke (this, hp);
            // Death fires only on the change from alive (hp > 0) to non-positive. For example, at
            // 3 HP a hit of 5 gives -2 and fires death, and a later hit fires nothing more because
            // wasAlive is false.
            if (value <= 0 && wasAlive)
                deathEvent.Invoke (this);
        }
    }

    public int MaxHP { get { return maxHP; } 
        set
        {
            // Lowering the cap pulls hp down with it. For example, at 10 HP, setting MaxHP to 6
            // leaves hp at 6.
            maxHP = value;
            clampHP ();
            healthChangeEvent.Invoke (this, hp);
        }
    }

    public bool IsAlive { get { return hp > 0; } }

    public bool HasMaxHP { get { return hp == maxHP; } }

    public GameObject GameObject { get { return gameObject; } }

    public string Tag { get { return tag; } }
}

public class HealthEvent :  UnityEvent<IHealth> {};

public class HealthIntEvent :  UnityEvent<IHealth,int> {};
