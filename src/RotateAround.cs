using UnityEngine;

public class RotateAround : MonoBehaviour, IHaveCenter
{
	/// <summary>
	/// Radians per second, since the angle goes straight into Cos and Sin: the default 1 takes
	/// about 6.28 s per revolution.
	/// </summary>
	[SerializeField] private float speed = 1f;
	[SerializeField] public float distance = 1f;
	[SerializeField] public Axis axis = Axis.Y;
	[SerializeField] public float timeOffset = 0f;
	[SerializeField] public Vector3 center = new Vector3(0,0,0);

    /// <summary>
    /// If true, will rotate at the object at the same update loop of FixedUpdate.
    /// </summary>
    public bool useFixedUpdate = true;

    /// <summary>
    /// Whether or not this object "faces" the direction it's going around on the axis.
    /// </summary>
    public bool faceForward = false;

	/// <summary>
	/// Rotate on update if not rotating on fixed update.
	/// </summary>
	void Update()
	{
        if(!useFixedUpdate)
        {
			updatePosition(Time.time, Time.deltaTime);
		}
	}

    /// <summary>
    /// Rotate on FixedUpdate if we're Rotating on FixUpdate
    /// </summary>
	void FixedUpdate()
    {
        if(useFixedUpdate)
        {
			// fixedTime keeps the angle in step with the physics clock.
			updatePosition(Time.fixedTime, Time.fixedDeltaTime);
		}
    }

	/// <summary>
	/// Get the new position of the object.
	/// </summary>
	private void updatePosition(float time, float delta)
	{
		transform.position = calculatePosition(time);

		// Look at the object slightly ahead in time to get the look direction.
		if (faceForward)
		{
			// Faces the position one step ahead, keeping the current up as the up hint.
			transform.LookAt(calculatePosition(time + delta), transform.up);
		}
	}

    /// <summary>
    /// Calculates the new position of the object.
    /// </summary>
    /// <returns>The new position of the object.</returns>
    private Vector3 calculatePosition(float time)
    {
        // timeOffset shifts the phase; π/speed puts the object on the opposite side.
        float angle = (time + timeOffset) * speed;

		float x = Mathf.Cos(angle) * distance;
        float z = Mathf.Sin(angle) * distance;

		Vector3 pos = center;

		// Depending on the desired axis to rotate on, we move our vertices in that axis.
		if (axis == Axis.X)
		{
			pos.y += z;
			pos.z += x;
		}
		else if (axis == Axis.Y)
		{
			pos.x += x;
			pos.z += z;
		}
		else // Axis.Z
		{
			pos.x += x;
			pos.y += z;
		}

		return pos;
	}

    /// <summary>
    /// Gets or sets the vector of the center we are rotating around
    /// </summary>
	public Vector3 Center
	{
		get
		{
			return center;
		}
        set
		{
			center = value;
		}
	}
}
