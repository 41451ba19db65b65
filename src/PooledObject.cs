/*
 * Lets an object ask to go back to its pool by raising ReturnToPoolEvent, which the pool listens
 * to.
 */
using UnityEngine;
using System.Collections;

public class PooledObject : MonoBehaviour
{
	private PooledObjectEvent returnToPoolEvent = new PooledObjectEvent();
	public PooledObjectEvent ReturnToPoolEvent
	{
		get
		{
			return returnToPoolEvent;
		}
	}

	internal void ReturnToPool(float delay = 0)
	{
		// Coroutines cannot run on an inactive object, so an inactive one raises the event at once
		// and ignores the delay.
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine(returnToPool(delay));
		}
		else
		{
			returnToPoolEvent.Invoke(this);
		}
	}

	private IEnumerator returnToPool(float delay)
	{
		if(delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}
		returnToPoolEvent.Invoke(this);
	}
}
