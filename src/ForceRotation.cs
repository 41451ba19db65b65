/*
 * Overwrites the object's rotation every frame with the Euler angles in rotation, replacing any
 * other rotation applied to it.
 */
using UnityEngine;

public class ForceRotation : MonoBehaviour
{
	public Vector3 rotation;

	void Start()
	{

	}

	void Update()
	{
		transform.rotation = Quaternion.Euler(rotation);
	}
}
