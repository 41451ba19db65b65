using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[System.Serializable]
public class DialogEvent : UnityEvent<Dialog>
{
	
}
	
public class Dialog : Panel
{
	[SerializeField]
	private Text titleText;

	public string Title
	{
		get
		{
			if(titleText != null)
			{
				return titleText.text;
			}
			
			return "";
		}
		set
		{
			if(titleText)
			{
				titleText.text = value;
			}
		}
	}

	[SerializeField]
	private Text messageText;

	public string Message
	{
		get
		{
			if(messageText != null)
			{
				return messageText.text;
			}

			return "";
		}
		set
		{
			if(messageText)
			{
				messageText.text = value;
			}
		}
	}
	
	[SerializeField]
	private Text confirmButtonLabel;
	
	public string ConfirmButtonLabel
	{
		get
		{
			if(confirmButtonLabel != null)
			{
				return confirmButtonLabel.text;
			}
			
			return "";
		}
		set
		{
			if(confirmButtonLabel != null)
			{
				confirmButtonLabel.text = value;
			}
		}
	}

	public void OpenAppStoreListing()
	{
		#if UNITY_ANDROID
		Application.OpenURL("market://details?id="+Application.identifier);
		#elif UNITY_IOS
		Application.OpenURL("itms-apps://itunes.com/apps/"+Application.identifier);
		#else
		Debug.LogError("Cannot open app store listing for this platform");
		#endif
	}
}
