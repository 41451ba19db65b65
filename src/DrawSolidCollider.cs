/*
 * An empty component with no behavior of its own that requires a Collider on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class DrawSolidCollider : MonoBehaviour
{
}
