using UnityEngine;

/// <summary>
/// Script that will take an Align object, and always center it on the target object, with a specified offset.
/// </summary>
public class AlignCenterToTarget : MonoBehaviour
{
	/// <summary>
	/// Interface-typed, so Unity's inspector does not serialize it; assign it from code before a
	/// target is set.
	/// </summary>
	public IHaveCenter objectToCenter;

	/// <summary>
	/// Object to align to.
	/// </summary>
	public Transform target;

	/// <summary>
	/// Offset to place the object relative to this one.
	/// </summary>
	public Vector3 offset;

	/// <summary>
	/// Whether this script should update the object's position on update or on FixedUpdate.
	/// </summary>
	public bool useFixedUpdate = false;
	
	/// <summary>
	/// Update the center position.
	/// </summary>
	void Update()
	{
		// Only one of Update or FixedUpdate writes the center, chosen by useFixedUpdate.
		if (!useFixedUpdate && target != null)
		{
			objectToCenter.Center = target.transform.position + offset;
		}
	}

	/// <summary>
	/// Update the position in FixedUpdate.
	/// </summary>
	void FixedUpdate()
	{
		if (useFixedUpdate && target != null)
		{
			objectToCenter.Center = target.transform.position + offset;
		}
	}
}
