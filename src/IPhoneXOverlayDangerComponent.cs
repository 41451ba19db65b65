/*
 * Every frame, including in the editor, copies the overlay manager's danger color and show flag
 * onto the Image.
 */
using UnityEngine;
using UnityEngine.UI;

  
[ExecuteInEditMode]
public class IPhoneXOverlayDangerComponent : MonoBehaviour {

	public IPhoneXOverlay overlayManager;
	public Image imageDisplay;

	// Update is called once per frame
	void Update ()
	{
		imageDisplay.color = overlayManager.dangerColor;
		imageDisplay.enabled = overlayManager.showDangerArea;
	}
}
