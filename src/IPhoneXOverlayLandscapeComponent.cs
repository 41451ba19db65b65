using UnityEngine;

[ExecuteInEditMode]
public class IPhoneXOverlayLandscapeComponent : MonoBehaviour {

	public IPhoneXOverlay overlayManager;
	public Canvas canvas;

	// Update is called once per frame
	void Update ()
	{
		canvas.enabled = overlayManager.landscapeOverlay;  
	}
}
