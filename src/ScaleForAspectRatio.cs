/*
 * Sets a uniform local scale once, in Awake, from the screen shape that Platform reports. The
 * ultra-widescreen check runs first, then fullscreen, and widescreen is the fallback.
 */
using UnityEngine;

[DisallowMultipleComponent]
[ExecuteInEditMode]
public class ScaleForAspectRatio : MonoBehaviour
{
	[UnityEngine.Serialization.FormerlySerializedAs("iPhoneXScale")]
	public float ultraWidescreenScale = 1;
	[UnityEngine.Serialization.FormerlySerializedAs("phoneScale")]
	public float widescreenScale = 1;
	[UnityEngine.Serialization.FormerlySerializedAs("iPadScale")]
	public float fullscreenScale = 1;

	void Awake()
	{
		resize();
	}

	private void resize()
	{
		// At a height/width ratio of 2.0 the ultra scale applies, and at 1.3 the fullscreen scale
		// applies. At 1.6 neither test passes, so the widescreen scale is used.
		if(Platform.IsUltraWidescreen)
		{
			transform.localScale = new Vector3(ultraWidescreenScale, ultraWidescreenScale, ultraWidescreenScale);
		}
		else if(Platform.IsFullscreen)
		{
			transform.localScale = new Vector3(fullscreenScale, fullscreenScale, fullscreenScale);
		}
		else
		{
			transform.localScale = new Vector3(widescreenScale, widescreenScale, widescreenScale);
		}
	}
}
