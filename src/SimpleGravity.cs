/*
 * Drops the object under gravity each physics step until its collider's bottom passes floorY. Then
 * it snaps the object up so the bottom rests on floorY and removes this component.
 */
using UnityEngine;

[RequireComponent (typeof (Collider))]
public class SimpleGravity : MonoBehaviour
{
    [Tooltip ("The y-coordinate which is considered the top of the floor, where this object will stop falling")]
    public float floorY;

    private Collider collider;
    private float acceleration;

    void Start ()
    {
        collider = GetComponent<Collider> ();
    }

    void FixedUpdate ()
    {
        var offset = collider.bounds.min.y - floorY;

        var position = transform.position;

        if (offset < 0)
        {
            position.y -= offset;
            transform.position = position;
            Destroy (this);
            return;
        }

        // This field accumulates vertical velocity; Physics.gravity.y is normally negative, so the
        // object falls faster each step.
        acceleration += Physics.gravity.y * Time.fixedDeltaTime;
        position.y += acceleration * Time.fixedDeltaTime;
        transform.position = position;
    }
}
