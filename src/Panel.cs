/*
 * Base UI panel whose Close raises the closed event with the panel itself and then destroys its
 * GameObject.
 */
using UnityEngine;
using UnityEngine.Events;

public class PanelEvent : UnityEvent<Panel>
{

}

[RequireComponent(typeof(RectTransform))]
public class Panel : MonoBehaviour
{
	private PanelEvent panelClosedEvent = new PanelEvent();

	public PanelEvent PanelClosedEvent
	{
		get
		{
			return panelClosedEvent;
		}
	}

	protected virtual void Start()
	{

	}

	public virtual void Close()
	{
		panelClosedEvent.Invoke(this);
		Destroy(gameObject);
	}
}
