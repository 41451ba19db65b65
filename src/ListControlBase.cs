using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(LayoutGroup))]
public abstract class ListControlBase : MonoBehaviour
{
	[SerializeField]
	protected ListItemRendererBase itemRendererPrefab;

	[SerializeField]
	private bool allowMultiselect;

	protected int maxRenderers = -1;
	
	protected List<object> data;
	protected List<object> filteredData;
	protected List<ListItemRendererBase> renderers;
	protected List<ListItemRendererBase> selectedRenderers = new List<ListItemRendererBase>();
	protected Predicate<object> filter;

	void Awake()
	{
	
	}

	/// <summary>
	/// Returns the item renderer for the given data item
	/// </summary>
	/// <returns>The item renderer.</returns>
	/// <param name="itemData">Item data.</param>
	public ListItemRendererBase GetItemRenderer(object itemData)
	{
		int index = filteredData.IndexOf(itemData);
		if(index >= 0)
		{
			return renderers[index];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Returns the item renderer at the specified index
	/// </summary>
	/// <returns>The item renderer.</returns>
	/// <param name="index">Index.</param>
	public ListItemRendererBase GetItemRenderer(int index)
	{
		if(index < 0 || index >= renderers.Count)
		{
			throw new ArgumentOutOfRangeException("index", index, "Invalid list index");
		}
		
		return renderers[index];
	}

	/// <summary>
	/// Selects the item renderer corresponding to the given data item
	/// </summary>
	/// <param name="itemData">Item data.</param>
	public bool SelectItem(object itemData)
	{
		int index = filteredData.IndexOf(itemData);
		if(index >= 0)
		{
			renderers[index].Select();
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Deselects the item renderer that corresponds to the given data item
	/// </summary>
	/// <param name="itemData">Item data.</param>
	public bool DeselectItem(object itemData)
	{
		int index = filteredData.IndexOf(itemData);
		if(index >= 0)
		{
			renderers[index].IsSelected = false;
			return true;
		}
		else
		{
			return false;
		}
	}

	public int IndexOf(object itemData)
	{
		return data.IndexOf(itemData);
	}

	public bool Contains(object itemData)
	{
		return (data.IndexOf(itemData) >= 0);
	}

	public void RemoveItem(object itemData)
	{
		int index = filteredData.IndexOf(itemData);
		if(index >= 0)
		{
			RemoveItem(index);
		}
	}

	public void RemoveItem(int index)
	{
		if(index < 0 || index >= renderers.Count)
		{
			throw new ArgumentOutOfRangeException("index", index, "Invalid list index");
		}
		
		Destroy(renderers[index].gameObject);
		renderers.RemoveAt(index);
		data.Remove(filteredData[index]);
		if(filteredData != data) filteredData.RemoveAt(index);
	}

	/// <summary>
	/// Deselects all selected items in the list
	/// </summary>
	public void ClearSelection()
	{
		while(selectedRenderers.Count > 0)
		{
			selectedRenderers[0].IsSelected = false;
		}
	}

	/// <summary>
	/// Clears all items from the list
	/// </summary>
	public void ClearList()
	{
		if(renderers != null)
		{
			foreach(ListItemRendererBase renderer in renderers)
			{
				Destroy(renderer.gameObject);
			}
			renderers.Clear();
		}

		selectedRenderers.Clear();
	}

	public bool AllowMultiselect
	{
		get
		{
			return allowMultiselect;
		}
		set
		{
			allowMultiselect = value;
		}
	}

	/// <summary>
	/// Gets or sets the list of data items the item renderers are configured with. Clears any existing renderers.
	/// </summary>
	/// <value>The data list.</value>
	public virtual List<object> Data
	{
		get
		{
			return data;
		}
		set
		{
			ClearList();

			data = new List<object>(value);
			renderers = new List<ListItemRendererBase>(data.Count);

			applyFilter();
		}
	}

	public Predicate<object> Filter
	{
		set
		{
			filter = value;
			if(data != null) applyFilter();
		}
	}
	
	public object SelectedItem
	{
		get
		{
			if(selectedRenderers.Count > 0)
			{
				return selectedRenderers[0].Data;
			}
			else
			{
				return null;
			}
		}
		set
		{
			if(filteredData != null)
			{
				int index = filteredData.IndexOf(value);
				if(index >= 0)
				{
					renderers[index].Select();
				}
			}
		}
	}

	/// <summary>
	/// Gets the data of all currently selected items
	/// </summary>
	/// <value>The selected items.</value>
	public ICollection<object> SelectedItems
	{
		get
		{
			List<object> selection = new List<object>();
			
			foreach(CardSelectionListItemRenderer renderer in selectedRenderers)
			{
				selection.Add(renderer.Data);
			}

			return selection;
		}
	}

	protected void applyFilter()
	{
		if(filter == null)
		{
			filteredData = data;
		}
		else
		{
			filteredData = data.FindAll(filter);
		}

		render();
	}

	protected void render()
	{
		for(int i = 0; i < filteredData.Count; i++)
		{
			if(maxRenderers >= 0 && i >= maxRenderers)
			{
				break;
			}
			
			object itemData = filteredData[i];
			
			ListItemRendererBase renderer = null;
			
			if(i < renderers.Count)
			{
				renderer = renderers[i];
				
				renderers[i].gameObject.SetActive(true);
			}
			else
			{
				renderer = Instantiate(itemRendererPrefab, transform, false);
				
				renderers.Add(renderer);
				
				renderer.SelectedEvent.AddListener(onSelectedItem);
				renderer.DeselectedEvent.AddListener(onDeselectedItem);
			}
			
			renderer.Data = itemData;
		}
		
		// deactivate unused renderers
		for(int i = filteredData.Count; i < renderers.Count; i++)
		{
			renderers[i].gameObject.SetActive(false);
		}
	}

	protected virtual void onSelectedItem(ListItemRendererBase item)
	{
		if(!allowMultiselect)
		{
			ClearSelection();
		}

		selectedRenderers.Add(item);
	}

	protected virtual void onDeselectedItem(ListItemRendererBase item)
	{
		selectedRenderers.Remove(item);
	}
}
