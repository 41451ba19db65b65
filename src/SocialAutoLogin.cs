/*
 * If the stored AutoLoginSocial flag is set, waits loginDelay seconds. It then asks the
 * IAchievementService registered in ServiceLocator to log in, unless it is already authenticated.
 * The delay leaves time for a service such as MobileSocialService to register itself in its Start.
 */
using System.Collections;
using Telsafen.Kepler.Client.Storage;
using UnityEngine;

public class SocialAutoLogin : MonoBehaviour
{
	public float loginDelay = 10;

	void Start()
	{
		// Keeps the object alive across scene loads during the wait.
		DontDestroyOnLoad(this);
        if(Debug.isDebugBuild)
            Debug.Log("[SocialAutoLogin] SocialAutoLogin Start(). AutoLoginSocial: " + GameplayStorage.AutoLoginSocial.ToString());

		if (GameplayStorage.AutoLoginSocial)
		{
			this.StartCoroutine(this.logIn());
		}
	}

	IEnumerator logIn()
    {
        if (Debug.isDebugBuild)
            Debug.Log("[SocialAutoLogin] logIn()");

        yield return new WaitForSeconds(this.loginDelay);

        IAchievementService achievementsController = ServiceLocator.Get<IAchievementService>();

        if (Debug.isDebugBuild)
            Debug.Log("AchievementsController: " + achievementsController);

        if (achievementsController != null && !achievementsController.IsAuthenticated)
        {
            achievementsController.LogIn();

        }

        // Destroys the object after the login attempt. When AutoLoginSocial is off, the coroutine
        // never starts and the object remains.
        Destroy(this.gameObject);
	}
}
