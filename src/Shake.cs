using System.Collections;
using UnityEngine;

/// <summary>
/// Makes an object wiggle around like it's shaking.  Source: https://forum.unity.com/threads/make-gameobject-shake-like-an-earthquake.417774/
/// </summary>
public class Shake : MonoBehaviour
{
	/// <summary>
	/// The object to wiggle.  Must have a Transform pointer.
	/// </summary>
	public Transform target;

	/// <summary>
	/// How long the object should shake for.
	/// </summary>
	[Tooltip("How long the object should shake for.")]
	public float defaultShakeDuration = 0.3f;

	/// <summary>
	/// Default amplitude of the shake. A larger value shakes the object harder.
	/// </summary>
	[Tooltip("Default amplitude of the shake. A larger value shakes the object harder.")]
	public float defaultShakeAmount = 0.1f;

    /// <summary>
    /// Whether the target has already been shaking.
    /// </summary>
	private bool isShaking;

	/// <summary>
	/// How much the object is shaking.
	/// </summary>
	public float shakeAmount;

	/// <summary>
	/// Original position of the transform so we can wiggle them about and reset them back to their origin.
	/// </summary>
	private Vector3 originalPos;

    /// <summary>
    /// Initialization
    /// </summary>
	void Awake()
	{
        // If there's no object to shake, it'll be this one.
		if (target == null)
        {
			target = GetComponent<Transform>();
		}
	}

    /// <summary>
    /// On Load, get the original position of our shaking target.
    /// </summary>
	void OnEnable()
	{
		// Captures the rest position; shake() captures it again at each start.
		originalPos = target.localPosition;
	}

    /// <summary>
    /// Starts shaking the object.  If it's already shaking, stop that, and start shaking it again.
    /// </summary>
    /// <param name="shakeDuration">How long to shake the object.</param>
    /// <param name="shakeAmount">How much to shake it by.</param>
	public void TriggerShake(float shakeDuration = -1, float shakeAmount = -1)
	{
        // If it is already shaking, stop the current shake before starting again.
		if (isShaking)
		{
			// StopAllCoroutines inside stops every coroutine on this component and restores the
			// rest position before the new shake.
			StopShaking();
		}

        // Start shaking the object
		isShaking = true;

        // If no shake duration specified, use the default.
        if(shakeDuration < 0)
        {
            // Only negative values pick the defaults; a duration of 0 skips the loop and just
            // restores the position.
            shakeDuration = defaultShakeDuration;
        }

        // If no shake amount specified, use the default.
        if(shakeAmount < 0)
        {
            shakeAmount = defaultShakeAmount;
        }

        // Set our current shakeAmount so that subclasses can pick up our shakeAmount value while shaking.
        this.shakeAmount = shakeAmount;

        // Shake the object
		StartCoroutine(shake(shakeDuration));
	}

    /// <summary>
    /// Coroutine used to actually shake the target patch.
    /// </summary>
    /// <param name="duration"></param>
    /// <returns></returns>
	private IEnumerator shake(float duration = -1)
	{
		// Re-read here so a target moved between shakes shakes around its new place; TriggerShake
		// has already restored any earlier offset.
		originalPos = target.localPosition;

		while (duration > 0.0f)
		{
			if (duration > 0f)
			{
                // Shake the patch by thrusting its object about on a spherical area with its original position.
                // Here, we use a random sphere of unit vector size and multiply that vector by how much we want to shake the object.
				target.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
				// Counts down in frame time with one new offset per frame: 0.3 s at 60 fps is
				// about 18 offsets, each up to shakeAmount from rest in any direction.
				duration -= Time.deltaTime;
				yield return null;
			}
		}

		// Restores the exact rest position when time runs out.
		StopShaking();
	}

    /// <summary>
    /// Stops all shaking of the target object, and resets its position out picture.
    /// </summary>
	public void StopShaking()
	{
		StopAllCoroutines();
		target.localPosition = originalPos;
		isShaking = false;
	}
}
