/*
 * While enabled, cycles forever: it stays on for secondsOn, calls TurnOff, waits secondsOff, then
 * calls TurnOn. Disabling stops the coroutine. Subclasses must override both TurnOn and TurnOff,
 * because the base versions throw.
 */
using UnityEngine;
using System;
using System.Collections;

public class StrobeEffectBase : MonoBehaviour
{
	public float secondsOff = 0.33f,
	             secondsOn = 0.5f;

	protected Coroutine strobeRoutine;

	protected virtual void OnEnable ()
	{
		strobeRoutine = StartCoroutine (strobe ());
	}

	protected virtual void OnDisable ()
	{
		if (strobeRoutine != null)
			StopCoroutine (strobeRoutine);
		strobeRoutine = null;
	}

	protected virtual IEnumerator strobe ()
	{
		while (true)
		{
			yield return new WaitForSeconds (secondsOn);
			TurnOff ();
			yield return new WaitForSeconds (secondsOff);
			TurnOn ();
		}
	}

	public virtual void TurnOn ()
	{
		throw new NotImplementedException ("TurnOn is an abstract method");
	}

	public virtual void TurnOff ()
	{
		throw new NotImplementedException ("TurnOff is an abstract method");
	}
}
