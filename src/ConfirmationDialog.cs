using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[System.Serializable]
public class ConfirmationDialogEvent : UnityEvent<ConfirmationDialog, bool>
{
	
}

public class ConfirmationDialog : Dialog
{
	[SerializeField]
	protected ConfirmationDialogEvent closeEvent = new ConfirmationDialogEvent();

	public ConfirmationDialogEvent CloseEvent
	{
		get
		{
			return closeEvent;
		}
	}

	[SerializeField]
	private Text cancelButtonLabel;
	
	public string CancelButtonLabel
	{
		get
		{
			if(cancelButtonLabel != null)
			{
				return cancelButtonLabel.text;
			}
			
			return "";
		}
		set
		{
			if(cancelButtonLabel != null)
			{
				cancelButtonLabel.text = value;
			}
		}
	}

	/// <summary>
	/// Invoked when the 'Accept' button has been pressed.
	/// </summary>
	public void Confirm()
	{
		closeEvent.Invoke(this, true);
		Close();
	}

	/// <summary>
	/// Invoked when the 'Cancel' button has been pressed.
	/// </summary>
	public void Cancel()
	{
		closeEvent.Invoke(this, false);
		Close();
	}
}
