/*
 * Pushes rigidbodies whose colliders are in this volume, skipping ignored tags and objects. When
 * `continuous` is false the push happens once on enter; otherwise it repeats every physics step on
 * stay.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class PushTriggerVolume : Trigger
{
    public enum PushMode
    {
        Force,
        Velocity,
        Position
    }

    [Tooltip ("If true, this force is applied continiously while an effected object is within the trigger volume")]
    public bool continuous = true;

    public Vector3 strength;

    public PushMode mode;

    void OnTriggerEnter (Collider other)
    {
        if (!continuous && !ignoreTagsHash.Contains (other.tag) && !ignoreObjects.Contains (other.gameObject))
        {
            Rigidbody body = other.attachedRigidbody;
            if (body != null)
                apply (body);
        }
    }
    void OnTriggerStay (Collider other)
    {
        if (continuous &&  !ignoreTagsHash.Contains (other.tag) && !ignoreObjects.Contains (other.gameObject))
        {
            Rigidbody body = other.attachedRigidbody;
            if (body != null)
                apply (body);
        }
    }

    /// <summary>
    /// Force adds to the body's force, Velocity overwrites its velocity, and Position moves it
    /// directly by the vector on each call.
    /// </summary>
    void apply (Rigidbody body)
    {
        // strength is in local space. TransformVector applies this object's rotation and scale, so
        // doubling the scale doubles the push.
        Vector3 direction = transform.TransformVector (strength);
        if (mode == PushMode.Force)
            body.AddForce (direction);
        else if (mode == PushMode.Velocity)
            body.velocity =  direction;
        else
            body.position += direction;
    }
}
