/*
 * Keeps at most one panel per type. getPanel returns the tracked instance or calls createPanel,
 * which instantiates the prefab, stores it under typeof(T) and listens for its close event.
 * Closing the panel removes its entry. The mapping is only created in Start, so the lookups need
 * Start to have run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.Events;

public class PanelManagerBase : MonoBehaviour
{
	private Dictionary<Type, Panel> panelMapping;

	protected virtual void Start()
	{
		panelMapping = new Dictionary<Type, Panel>();
	}

	protected virtual void onClosePanel(Panel panel)
	{
		panelMapping.Remove(panel.GetType());
		panel.PanelClosedEvent.RemoveListener(onClosePanel);
	}

	public bool IsShowingPanel<T>() where T : Panel
	{
		return (GetPanel<T>() != null);
	}

	public bool IsShowingAnyPanel()
	{
		return panelMapping.Values.Any(p => p != null);
	}

	public T GetPanel<T>() where T : Panel
	{
		Panel p;
		panelMapping.TryGetValue(typeof(T), out p);
		return p as T;
	}

	protected virtual T getPanel<T>(T prefab) where T : Panel
	{
		Panel p;
		panelMapping.TryGetValue(typeof(T), out p);
		// A destroyed panel compares equal to null in Unity, so a stale entry is also replaced
		// with a new instance.
		if(p == null)
		{
			p = createPanel<T>(prefab);
		}

		return p as T;
	}

	protected virtual T createPanel<T>(T prefab) where T : Panel
	{
		Panel p = Instantiate<T>(prefab);
		p.PanelClosedEvent.AddListener(onClosePanel);
		panelMapping[typeof(T)] = p;

		return p as T;
	}
}
