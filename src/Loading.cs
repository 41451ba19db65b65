/*
 * After a one-second delay, waits until the blockers list is empty and then starts the next scene.
 * That scene is the tutorial in an offline Photon room if the tutorial has not been played,
 * otherwise the Launcher scene.
 */
using Telsafen.Kepler.Client.Storage;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
	/// <summary>
	/// Both coroutines check this list every frame and do not change scene while any entry remains.
	/// </summary>
	public List<MonoBehaviour> blockers = new List<MonoBehaviour>();

	void Start ()
	{
		Invoke ("LoadMenu", 1f);
	}

	void LoadMenu ()
	{		
		if (!GameplayStorage.HasPlayedTutorial)
		{
            StartCoroutine(startTutorial());
			return;
		}
		StartGame();
	}

    IEnumerator startTutorial()
    {
        yield return new WaitUntil(() => blockers.Count == 0);
        GameplayStorage.Sound = 1;
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.CreateRoom(null);
        PhotonNetwork.LoadLevel("TutorialScene");
    }

	public void StartGame()
    {
        StartCoroutine(startGame());
    }

    private IEnumerator startGame()
    {
        yield return new WaitUntil(() => blockers.Count == 0);
        SceneManager.LoadScene("Launcher");
    }
}
