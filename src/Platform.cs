using UnityEngine;

internal static class Platform
{
	public static bool IsIPhoneX
	{
		get
		{
			float aspectRatio = (float)Screen.height/(float)Screen.width;
			bool isIPhoneX = false;

			if(aspectRatio > 2f)
			{
				isIPhoneX = true;
			}

			return isIPhoneX;
		}
	}

	/// <summary>
	/// Returns true if the screen is set to Fullscreen, false otherwise (e.g. iPad mode running on iPhone X, or PC version in windowed mode)
	/// </summary>
	public static bool IsFullscreen
	{
		get
		{
			float aspectRatio = (float)Screen.height/(float)Screen.width;
			
			return aspectRatio <= 1.4f;
		}
	}

	/// <summary>
	/// Returns true if the screen is wide enough to be ultra-Widescreen (e.g. phone screen on iPhone X, or PC version in widescreen mode), false otherwise.
	/// </summary>
	public static bool IsUltraWidescreen
	{
		get
		{
			float aspectRatio = (float)Screen.height/(float)Screen.width;
			
			return aspectRatio >= 1.8f;
		}
	}

	/// <summary>
	/// Returns true if the screen is widescreen enough to show phone controls but not
	/// so wide that they should be moved into the screen (but not quite as wide as an 
	/// iPhone X), false otherwise.
	/// </summary>
	public static bool IsWidescreen
	{
		get
		{
			return !IsUltraWidescreen && !IsFullscreen;
		}
	}
}
