using UnityEngine;

/// <summary>
/// Scales an object slightly bigger and smaller at center points to a sin wave. 
/// </summary>
public class SineScale : MonoBehaviour
{
	/// <summary>
	/// Centerpoint scale vector of the object.
	/// </summary>
	[SerializeField] private Vector3 center = new Vector3(1f, 1f, 1f);

	/// <summary>
	/// The range and max and minimum values to scale between.
	/// </summary>
	[SerializeField] private Vector3 range = new Vector3(0.15f, 0f, 0.15f);

	/// <summary>
	/// The speed at which the scale oscillates.
	/// </summary>
	[SerializeField] private float speed = 1f;

	/// <summary>
	/// Sets the scale at the frame rate once per frame.
	/// </summary>
	void Update()
	{
		// Speed is radians per second, so the default 1 gives a 6.28 s cycle; defaults swing x and
		// z from 0.85 to 1.15 while y stays 1.
		float sinFactor = Mathf.Sin(Time.time * speed); // sin factor is between the center scale and range added to it.
		transform.localScale = center + (range * sinFactor);
	}
}
