using UnityEngine;
using System.Collections.Generic;
using System;

public class ObjectPool : InitializeableComponentBase
{
	public GameObject prefab;
	public int startingPoolSize = 20;
	[SerializeField]
	[Tooltip("If greater than 0, the maximum number of objects in the pool")]
	private int maxPoolSize = -1;
	[Tooltip("If maxPoolSize > 0, the behavior that is used if we try to spawn an object from the pool when the pool is at capacity and all pooled objects are active")]
	public PoolFullBehavior poolFullBehavior;

	[SerializeField]
	protected PooledObjectEvent spawnEvent = new PooledObjectEvent();

	public PooledObjectEvent SpawnEvent
	{
		get
		{
			return spawnEvent;
		}
	}

	protected LinkedList<PooledObject> inactive;
	protected LinkedList<PooledObject> active;

	protected override void init()
	{
		base.init();

		inactive = new LinkedList<PooledObject>();
		active = new LinkedList<PooledObject>();

		for(int i = 0; i < startingPoolSize; i++)
		{
			PooledObject po = spawnNew();

			po.gameObject.SetActive(false);

			po.transform.SetParent(base.transform, true);
			
			inactive.AddLast(po);
		}
	}

	/// <summary>
	/// Instantiates a new pooled object.
	/// </summary>
	/// <returns>The new pooled object.</returns>
	protected virtual PooledObject spawnNew()
	{
		GameObject go = Instantiate(prefab);

		PooledObject po = go.GetComponent<PooledObject>();

		return po;
	}

	/// <summary>
	/// Spawns an object from the pool.
	/// </summary>
	/// <returns>The spawned object.</returns>
	public virtual PooledObject SpawnObject(bool activateImmediately = true)
	{
		if(!IsInitialized)
		{
			Initialize();
		}

		PooledObject po = null;

		if(inactive.Count > 0)
		{
			po = inactive.First.Value;
			inactive.RemoveFirst();
		}
		else
		{
			if(maxPoolSize < 1 || Size < maxPoolSize)
			{
				po = spawnNew();
			}
			else
			{
				if(poolFullBehavior == PoolFullBehavior.ReturnOldest)
				{
					po = active.First.Value;
					po.ReturnToPool();
					inactive.Remove(po);
				}
				else if(poolFullBehavior == PoolFullBehavior.ThrowError)
				{
					throw new Exception("Pool "+gameObject.name+" is full!");
				}
			}
		}

		if(po != null)
		{
			active.AddLast(po);
			po.ReturnToPoolEvent.AddListener(returnObjectToPool);

			if(activateImmediately)
			{
				po.gameObject.SetActive(true);
			}

			spawnEvent.Invoke(po);
		}

		return po;
	}

	public T SpawnObject<T>(bool activateImmediately = true) where T : MonoBehaviour
	{
		if(!IsInitialized)
		{
			Initialize();
		}
		
		return SpawnObject(activateImmediately)?.GetComponent<T>();
	}

	protected virtual void returnObjectToPool(PooledObject po)
	{
		if(!active.Remove(po))
		{
			return;
		}

		po.ReturnToPoolEvent.RemoveListener(returnObjectToPool);

		inactive.AddLast(po);

		po.transform.SetParent(base.transform, true);

		po.gameObject.SetActive(false);
	}

	public virtual void ReturnAllToPool()
	{
		if(!IsInitialized)
		{
			Initialize();
		}
		while(active.Count > 0)
		{
			active.First.Value.ReturnToPool();
		}
	}

	public virtual void Clear()
	{
		if(!IsInitialized)
		{
			Initialize();
		}
		foreach(PooledObject po in inactive)
		{
			Destroy(po.gameObject);
		}
		inactive.Clear();

		foreach(PooledObject po in active)
		{
			Destroy(po.gameObject);
		}
		active.Clear();
	}

	/// <summary>
	/// Number of objects that are currently spawned and active
	/// </summary>
	/// <value>The number active.</value>
	public int NumActive
	{
		get
		{
			if(!IsInitialized)
			{
				Initialize();
			}
			return active.Count;
		}
	}

	/// <summary>
	/// Number of objects that are currently inactive in the pool and can be spawned
	/// </summary>
	/// <value>The number inactive.</value>
	public int NumInactive
	{
		get
		{
			if(!IsInitialized)
			{
				Initialize();
			}
			return inactive.Count;
		}
	}

	/// <summary>
	/// Total number of objects that have been spawned by this pool
	/// </summary>
	/// <value>The size.</value>
	public int Size
	{
		get
		{
			if(!IsInitialized)
			{
				Initialize();
			}
			return active.Count + inactive.Count;
		}
	}

	/// <summary>
	/// Gets or sets the maximum size the pool will grow to if pooling is needed.
	/// </summary>
	public int MaxPoolSize
	{
		get
		{
			return maxPoolSize;
		}
		set
		{
			maxPoolSize = value;

			// remove any excess inactive objects
			while(maxPoolSize > 0 && Size > maxPoolSize)
			{
				if(inactive.Count > 0)
				{
					Destroy(inactive.Last.Value.gameObject);
					inactive.RemoveLast();
				}
				else
				{
					Destroy(active.First.Value.gameObject);
					active.RemoveFirst();
				}
			}
		}
	}

	public bool IsFull
	{
		get
		{
			if(maxPoolSize <= 0)
			{
				return false;
			}
			else
			{
				return inactive.Count == 0 && Size >= maxPoolSize;
			}
		}
	}
}

public class PooledObjectEvent : UnityEngine.Events.UnityEvent<PooledObject>
{
	
}
