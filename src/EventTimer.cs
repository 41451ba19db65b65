/*
 * Runs a coroutine that raises a tick event after each wait and a complete event once its loop
 * ends. StartTimer stops any running coroutine before starting a new one, so only one run is
 * tracked at a time. Awake starts it when startOnAwake is set. The Delay and Iterations setters
 * pass through OnValidate, which keeps both at zero or above.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class EventTimer : MonoBehaviour
{
	[SerializeField]
	[Tooltip("This event is invoked each time one iteration of the timer completes")]
	protected UnityEvent timerTickEvent = new UnityEvent();

	public UnityEvent TimerTickEvent
	{
		get
		{
			return timerTickEvent;
		}
	}
	
	[SerializeField]
	protected UnityEvent timerCompleteEvent = new UnityEvent();
	
	public UnityEvent TimerCompleteEvent
	{
		get
		{
			return timerCompleteEvent;
		}
	}
	
	[SerializeField]
	protected bool startOnAwake = true;

	[SerializeField]
	[Tooltip("Number of times timer will repeat. Use 0 to indicate unlimited repetitions.")]
	protected int iterations = 1;

	[SerializeField]
	protected float delay;

	protected void Awake()
	{
		if(startOnAwake)
		{
			StartTimer();
		}
	}
	
	private Coroutine timerRoutine;

	/// <summary>
	/// Starts the timer.
	/// </summary>
	public void StartTimer()
	{
		// Stopping first means a second StartTimer call restarts the count instead of running two
		// timers side by side.
		StopTimer();
		timerRoutine = StartCoroutine(timer());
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

	private IEnumerator timer()
	{	
		// With iterations at 0, the second test keeps the loop going forever, so the complete
		// event never fires. With iterations at 3 there are three ticks and then completion.
		for(int i = 0; i < iterations || iterations < 1; i++)
		{
			if(delay > 0)
			{
				yield return new WaitForSeconds(delay);
			}
			else
			{
				// A delay of zero still waits for the end of a frame, so there is at most one tick
				// per frame.
				yield return new WaitForEndOfFrame();
			}
			
			timerTickEvent.Invoke();
		}

		timerCompleteEvent.Invoke();
	}

	/// <summary>
	/// Gets the delay.
	/// </summary>
	/// <value>The delay.</value>
	public float Delay
	{
		get
		{
			return delay;
		}
		set
		{
			delay = value;
			OnValidate();
		}
	}

	public int Iterations
	{
		get
		{
			return iterations;
		}
		set
		{
			iterations = value;
			OnValidate();
		}
	}

	/// <summary>
	/// Clamps negative values to zero for both inspector edits and the property setters.
	/// </summary>
	private void OnValidate()
	{
		if(iterations < 0)
		{
			iterations = 0;
		}

		if(delay < 0)
		{
			delay = 0;
		}
	}
}
