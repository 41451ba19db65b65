/*
 * While an IMove collider is inside this volume, the volume registers itself in that mover's
 * SpeedMultipliers list and removes itself on exit. affectedTargets remembers each mover so that
 * OnDestroy can undo any registration still in place.
 */
using Assets.AlteRia.Scripts.Gameplay;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MovementSpeedTriggerVolume : Trigger, ISpeedMultiplier
{          
    [SerializeField]
    private float multiplier = 1;

    public float SpeedMultiplier
    {
        get
        {
            return multiplier;
        }

        set
        {
            // Negative multipliers are rejected, while zero is allowed.
            if (value < 0)
                throw new ArgumentOutOfRangeException ("SpeedMultiplier cannot be negative");
            multiplier = value;
        }
    }

    /// <summary>
    /// This holds one entry per accepted enter, matched by Remove on exit.
    /// </summary>
    List<IMove> affectedTargets = new List<IMove> ();

    void OnTriggerEnter (Collider other)
    {
        if (!ignoreTagsHash.Contains (other.tag))
        {
            IMove move = other.GetComponent<IMove> ();
            
            if (move != null)
            {
                move.SpeedMultipliers.Add (this);
                affectedTargets.Add (move);
            }
        }
    }

    void OnTriggerExit (Collider other)
    {
        if (!ignoreTagsHash.Contains (other.tag))
        {
            IMove move = other.GetComponent<IMove> ();
            if (move != null)
            {
                move.SpeedMultipliers.Remove (this);
                affectedTargets.Remove (move);
            }
        }
    }
    
    void OnDestroy ()
    {
        // This removal keeps destroyed volumes from staying in a mover's multiplier list.
        foreach (var target in affectedTargets)
        {
            if (target != null)
                target.SpeedMultipliers.Remove (this);
        }
    }
}
