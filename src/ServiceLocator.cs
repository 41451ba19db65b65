/*
 * Keeps a static type-to-service registry. Add subscribes to each service's DestroyedEvent so that
 * destroyed services unregister themselves. Get returns the stored service for T, or the default
 * when none is registered.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

[Serializable]
public class IServiceEvent : UnityEvent<IService>
{
}

public static class ServiceLocator 
{
	static Dictionary<Type,IService> serviceMapping = new Dictionary<Type, IService> ();

	public static void Add<T> (T service, bool replace = true) where T : IService
	{
	    if (!replace && serviceMapping.ContainsKey (typeof (T)))
	        return;

		// The key is the generic argument T, not the runtime type, so Get must use the same T that
		// Add used.
		serviceMapping [typeof(T)] = service;	
        service.DestroyedEvent.AddListener(onServiceDestroyed);
    }

    static void onServiceDestroyed (IService service)
    {
        Remove (service);
    }

	public static T Get<T> () where T : IService
	{
		IService service;
        serviceMapping.TryGetValue (typeof (T), out service);
		return (T)service;
	}

	public static bool Remove<T> () where T : IService
	{
		return serviceMapping.Remove (typeof(T));
	}

	public static bool Remove (IService service) 
	{
	    serviceMapping.StripKeysWithNullValues ();

		if (serviceMapping.ContainsValue (service))
		{
			// Only the first key mapped to this service is removed. Returning right after Remove
			// keeps the key enumeration from continuing over a changed dictionary.
			foreach (var type in serviceMapping.Keys)
			{
				if (serviceMapping [type] == service)
				{
					return serviceMapping.Remove (type);
				}
			}
		}
		return false;
	}

}
