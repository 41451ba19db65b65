using UnityEngine;

/// <summary>
/// Orbits the object around another target GameObject.  Source: https://answers.unity.com/questions/704962/how-could-i-make-a-gameobject-revolve-around-anothe.html
/// </summary>
public class OrbitAround : MonoBehaviour
{
    /// <summary>
    /// The object to rotate around
    /// </summary>
    public Transform target;

    /// <summary>
    /// In degrees per second
    /// </summary>
    [Tooltip("In degrees per second")]
    public float speed = 60;

    /// <summary>
    /// If true, will randomize the angle of rotation around the target
    /// </summary>
    public bool randomizeAngle = true;

    /// <summary>
    /// How far out from the target to place this object
    /// </summary>
    public float radius = 20;

    /// <summary>
    /// If true, the speed in degrees per second will be reduced as the radius increases, so that orbits with a larger radius don't appear to move faster
    /// </summary>
    [Tooltip("If true, the speed in degrees per second will be reduced as the radius increases, so that orbits with a larger radius don't appear to move faster")]
    public bool scaleSpeedToRadius = true;

    /// <summary>
    /// The orbital axis
    /// </summary>
    public Vector3 axis;

    /// <summary>
    /// On load, we randomly generate our axis and move to our radius.
    /// </summary>
    void Start()
    {
        if (randomizeAngle)
        {
            // Axis length is up to radius, and it also sets the start distance below.
            axis = Random.insideUnitSphere * radius;
        }

        // Start position is world-space, not offset from target: axis (0,20,0) gives (20,0,0).
        Vector3 pos = Vector3.Cross(axis, Vector3.forward);
        // Fallback for an axis parallel to forward.
        if (pos.magnitude == 0)
            pos = Vector3.Cross(axis, Vector3.up);

        this.transform.position = pos;
        
        // If we've enabled speed scaling to radius, then we want to take the speed and subtract the speed by a factory of the radius
        // So the larger the radius, the slower the velocity.
        if (scaleSpeedToRadius)
        {
            float dist = Vector3.Distance(target.position, this.transform.position);
            // Lowers speed by 10 degrees per second per unit of distance; from the default 60, a
            // distance above 6 makes speed negative and reverses the orbit.
            speed -= dist * 10;
        }
    }

    /// <summary>
    /// Move the object around the target on their axis at a constant speed.
    /// </summary>
    void Update()
    {
        this.transform.RotateAround(target.position, axis, speed * Time.deltaTime);
    }
}
