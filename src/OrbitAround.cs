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
            // Axis length is up to radius; only its direction sets the start position below.
            axis = Random.insideUnitSphere * radius;
        }

        // Start position is radius away from the target, at right angles to the axis: axis (0,20,0) gives target + (20,0,0).
        Vector3 pos = Vector3.Cross(axis, Vector3.forward);
        // Fallback for an axis parallel to forward.
        if (pos.magnitude == 0)
            pos = Vector3.Cross(axis, Vector3.up);

        this.transform.position = target.position + pos.normalized * radius;
        
        // If we've enabled speed scaling to radius, then we want to take the speed and divide the speed by the radius
        // So the larger the radius, the slower the velocity.
        if (scaleSpeedToRadius)
        {
            float dist = Vector3.Distance(target.position, this.transform.position);
            // Divides speed by the distance, so the object moves along its orbit at the same pace
            // whatever the radius: the default 60 at radius 20 gives 3 degrees per second.
            speed /= dist;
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
