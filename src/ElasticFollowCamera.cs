using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A Camera script to script to follow a single target with some smooth camera movement.
/// 
/// Uses several parameters to simulate an elastic band snapping the camera to its target when the target move outside the radius.
/// </summary>
[RequireComponent(typeof(Camera))]
public class ElasticFollowCamera : MonoBehaviour
{
	/// <summary>
	/// Transform that the camera will follow.
	/// </summary>
	[SerializeField] protected Transform target;

	/// <summary>
	/// Offset between the target and the camera.
	/// </summary>
	[SerializeField] protected Vector3 offset;

	/// <summary>
	/// Target will be considered "in the deadzone" within this distance of the target.
	/// </summary>
	[SerializeField] protected float deadzoneRadius = 1.0f;

	/// <summary>
	/// Maximum speed at which the camera can move.
	/// </summary>
	[SerializeField] protected float speed = 1.0f;

	/// <summary>
	/// If true, will lerp towards the target transform.
	/// </summary>
	[SerializeField] protected bool lerp = true;

	/// <summary>
	/// If true, the camera will reposition regardless of whether the target is within the deadzone.
	/// </summary>
	[SerializeField] protected bool alwaysLookAt = false;

	/// <summary>
	/// If true, the camera is currently lerping towards the target.
	/// </summary>
	protected bool moving;

	/// <summary>
	// Whether or not the camera has been placed at the target.
	/// </summary>
	protected bool initialized;

    /// <summary>
    /// Transform the camera is following.
    /// </summary>
    public Transform Target
	{
		get
		{
			return target;
		}
		set
		{
			// We need to reinitialize the camera to point at the new target
			initialized = false;
			target = value;
		}
	}

	/// <summary>
	/// Update the camera's position based on the target position and the feel of the camera movement.
	/// </summary>
	void FixedUpdate()
	{
		if (target == null)
		{
			// Cleared so a target assigned later gets the initial snap instead of a chase from the
			// old position.
			initialized = false;
			return;
		}

		// Take the camera right to the target, if we haven't initialized yet.
		if(initialized == false)
		{
			transform.position = target.position + offset;
			transform.LookAt(target);
			initialized = true;
		}


		// The point the camera is centered on; comparing it with the target leaves the offset out.
		Vector3 cameraCenterPosition = transform.position - offset;

		// The camera will only attempt to center the target when it's outside the deadzone.
		if(Vector3.Distance(cameraCenterPosition, target.position) > deadzoneRadius)
		{
			// Lerp if we are not trying to snap to the target's position and we aren't already doing so
			if(lerp == true && !moving)
			{
				// While this lerp runs, moving stays true, so later steps outside the deadzone
				// also take the MoveTowards branch below.
				StartCoroutine(lerpTowardsTarget(cameraCenterPosition));
			}
			else
			{
				// Move towards the target at the maximum speed.
				Vector3 newCenter = Vector3.MoveTowards(cameraCenterPosition, target.position, speed);
				// MoveTowards uses speed as distance per fixed step, not per second: speed 1 at
				// the default 0.02 s step is 50 units a second.
				transform.position = newCenter + offset;
			}
		}
		
		// Always center the target if the script is set to look at the target constantly.
		// This regardless of whether or not the distance to the target is in the deadzone.
		if(alwaysLookAt)
		{
			transform.LookAt(target);
		}
	}

	/// <summary>
	/// Coroutine to snap the camera to the target.
	/// </summary>
	protected virtual IEnumerator lerpTowardsTarget(Vector3 startCenter)
	{
		moving = true;
		Vector3 newCenter = startCenter;

		// t is the current time offset we will be lerping at on this fixed frame.
		float t = 0;
		
		// Distance to the target is greater than this range, plus it prevents us from snapping to our target always during lerp
		float distance = 1000f;

		while(distance > 0.05f && target != null)
		{
			// newCenter feeds back in, so each step closes fraction t of the remaining gap; t
			// reaches 1 after 1/speed seconds, where Slerp returns the target itself.
			newCenter = Vector3.Slerp(newCenter, target.transform.position, t);
			transform.position = newCenter + offset;

			// Calculate the distance from our newCenter and the target
			distance = Vector3.Distance(newCenter, target.position);

			t += Time.fixedDeltaTime * speed;

			// Wait for next fixed update
			yield return new WaitForFixedUpdate();
		}

		// Reset so FixedUpdate can start a new lerp.
		moving = false;
	}
}
