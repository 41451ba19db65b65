/*
 * Plays a list of entries in order inside one coroutine, waiting each entry's delay and then
 * invoking its event. Awake starts it when startOnAwake is set. StartSequence stops any running
 * sequence first, so a restart begins again from the first entry.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class TimedEventSequence : MonoBehaviour
{
	[SerializeField]
	protected List<SequenceEntry> entries = new List<SequenceEntry>();

	[SerializeField]
	protected bool startOnAwake = true;
	
	protected void Awake()
	{
		if(startOnAwake)
		{
			StartSequence();
		}
	}
	
	private Coroutine timerRoutine;

	/// <summary>
	/// Starts the sequence.
	/// </summary>
	public void StartSequence()
	{
		StopTimer();
		timerRoutine = StartCoroutine(sequence());
	}

	/// <summary>
	/// Stops the timer.
	/// </summary>
	public void StopTimer()
	{
		if(timerRoutine != null)
		{
			StopCoroutine(timerRoutine);
		}
		
		timerRoutine = null;
	}

	private IEnumerator sequence()
	{	
		foreach(SequenceEntry entry in entries)
		{
			// Each delay counts from the previous entry, not from the start: delays of 1 and 2
			// fire at 1 and 3 seconds.
			yield return new WaitForSeconds(entry.delay);

			entry.Event.Invoke();
		}
	}
	
	[System.Serializable]
	public class SequenceEntry
	{
		public float delay;
		public UnityEvent Event;
	}
}
