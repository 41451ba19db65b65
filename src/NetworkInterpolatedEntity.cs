/*
 * Each physics step, eases the transform toward externally set target values. If a Rigidbody is
 * present, the position target first advances by the body's velocity and the rotation by its
 * angular velocity.
 */
using UnityEngine;

public class NetworkInterpolatedEntity : MonoBehaviour 
{
	public bool interpolatePosition=true,
	interpolateRotation=true;

	public float interpolationRate = 0.5f;

	public Vector3 targetPosition;
	public Quaternion targetRotation;

	private Rigidbody body;

	void Awake () 
	{
		body = GetComponent<Rigidbody> ();
	}

	void FixedUpdate () 
	{
		if(interpolatePosition)
		{
			if (body != null)
				targetPosition += body.velocity * Time.fixedDeltaTime;
			// interpolationRate is the fraction of the remaining gap closed per step. At 0.5, a
			// 4-unit gap becomes 2, then 1.
			transform.position = Vector3.Lerp(transform.position, targetPosition, interpolationRate);
		}

		if(interpolateRotation)
		{
			if (body != null)
			{
				if (body.angularVelocity.magnitude > 0)
				{
					var euler = transform.rotation.eulerAngles;
					// angularVelocity is in radians per second, so it is converted to degrees
					// before being added to the Euler angles.
					euler += body.angularVelocity * Mathf.Rad2Deg * Time.fixedDeltaTime;
					transform.rotation = Quaternion.Euler (euler);
				}

			}
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, interpolationRate);
		}

			
	}
}
