using UnityEngine;

/// <summary>
/// Single surviving instance that opens dialogs from its prefabs.
/// </summary>
[DisallowMultipleComponent]
public class DialogManager : PanelManagerBase
{
	public static DialogManager Instance { get; private set; }

	[SerializeField]
	private Dialog dialogPrefab;

	[SerializeField]
	private ConfirmationDialog confirmationDialogPrefab;

	protected override void Start()
	{
		base.Start();
		// A copy arriving with a newly loaded scene destroys itself, keeping the first instance.
		if (Instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	public Dialog ShowGenericDialog(string title, string message, string button)
	{
		return show(dialogPrefab, title, message, button);
	}

	public ConfirmationDialog ShowConfirmationDialog(string title, string message, string ok, string cancel)
	{
		ConfirmationDialog dialog = show(confirmationDialogPrefab, title, message, ok);
		dialog.CancelButtonLabel = cancel;
		return dialog;
	}

	private T show<T>(T prefab, string title, string message, string button) where T : Dialog
	{
		T dialog = getPanel(prefab);
		dialog.Title = title;
		dialog.Message = message;
		dialog.ConfirmButtonLabel = button;
		return dialog;
	}
}
