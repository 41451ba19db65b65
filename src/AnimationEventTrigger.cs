/*
 * Fires a serialized UnityEvent when InvokeEvent is called; listeners attach through the
 * AnimationEvent property.
 */
using UnityEngine.Events;
using UnityEngine;

public class AnimationEventTrigger : MonoBehaviour
{
	[SerializeField] protected UnityEvent animationEvent = new UnityEvent();

	public UnityEvent AnimationEvent
	{
		get
		{
			return animationEvent;
		}
	}

	public void InvokeEvent()
	{
		animationEvent.Invoke();
	}
}
