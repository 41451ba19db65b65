/*
 * Base for list item views. It holds a selected flag and raises a selected or deselected event
 * whenever IsSelected is assigned. Select and ToggleSelection both go through the IsSelected
 * setter. Subclasses supply Data and may override the two hooks.
 */
using UnityEngine;
using UnityEngine.Events;

public class ListItemRendererEvent : UnityEvent<ListItemRendererBase>
{
	
}

public abstract class ListItemRendererBase : InitializeableComponentBase
{
	[SerializeField]
	private ListItemRendererEvent selectedEvent = new ListItemRendererEvent();
	
	public ListItemRendererEvent SelectedEvent
	{
		get
		{
			return selectedEvent;
		}
	}
	
	[SerializeField]
	private ListItemRendererEvent deselectedEvent = new ListItemRendererEvent();
	
	public ListItemRendererEvent DeselectedEvent
	{
		get
		{
			return deselectedEvent;
		}
	}

	public abstract object Data {get; set;}
	protected object data;

	protected bool isSelected;

	public virtual bool IsSelected
	{
		get
		{
			return isSelected;
		}
		set
		{
			// An event fires on every assignment, even when the value does not change, so setting
			// true twice raises the selected event twice.
			isSelected = value;
			
			if(value)
			{
				onSelected();
			}
			else
			{
				onDeselected();
			}
		}
	}

	public void Select()
	{
		IsSelected = true;
	}

	public void ToggleSelection()
	{
		IsSelected = !isSelected;
	}
	
	protected virtual void onSelected()
	{
		selectedEvent.Invoke(this);
	}
	
	protected virtual void onDeselected()
	{
		deselectedEvent.Invoke(this);
	}
}
