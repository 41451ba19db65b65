using UnityEngine;
using System.Collections.Generic;

public class HideOnPlatform : MonoBehaviour
{
	[SerializeField]
	protected bool checkOnAwake = true;
	[SerializeField]
	protected bool checkOnEnable = true;
	[SerializeField]
	protected bool hideOnAndroid;
	[SerializeField]
	protected bool hideOnIOS;
	[SerializeField]
	protected bool hideOnWindows;
	[SerializeField]
	protected bool hideOnOSX;
	[SerializeField]
	protected bool hideOnLinux;
	[SerializeField]
	protected bool hideOnWebGL;
	[SerializeField]
	protected bool hideOnFacebook;
	[SerializeField]
	protected bool hideOn3DS;
	[SerializeField]
	[Tooltip("Use for objects that behave like children of this object but aren't actually its children")]
	protected List<GameObject> alsoHide = new List<GameObject>();

	private void Awake()
	{
		if (checkOnAwake)
		{
			checkNeedToHide();
		}
	}

	private void OnEnable()
	{
		if (checkOnEnable)
		{
			checkNeedToHide();
		}
	}

	private void checkNeedToHide()
	{
#if UNITY_ANDROID
		if(hideOnAndroid)
		{
			hide();
		}
#endif

#if UNITY_IOS
		if(hideOnIOS)
		{
			hide();
		}
#endif

#if UNITY_STANDALONE_WIN
		if(hideOnWindows)
		{
			hide();
		}
#endif

#if UNITY_STANDALONE_OSX
		if(hideOnOSX)
		{
			hide();
		}
#endif

#if UNITY_STANDALONE_LINUX
		if(hideOnLinux)
		{
			hide();
		}
#endif

#if UNITY_WEBGL
		if(hideOnWebGL)
		{
			hide();
		}
#endif

#if UNITY_FACEBOOK
		if(hideOnFacebook)
		{
			hide();
		}
#endif

#if UNITY_3DS
		if(hideOn3DS)
		{
			hide();
		}
#endif
	}

	private void hide()
	{
		gameObject.SetActive(false);
		foreach(GameObject go in alsoHide)
		{
			go.SetActive(false);
		}
	}
}
