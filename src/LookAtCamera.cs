/*
 * Turns the object each frame to face a camera, using the main camera when none is assigned at
 * Start.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
	public Camera camera;

	void Start()
	{
		if(camera == null)
		{
			camera = Camera.main;
		}
	}

	void Update()
	{
		if(camera != null)
		{
			transform.LookAt(camera.transform);
		}
	}
}
