// The start: registers the scenes, prefabs and card assets with the engine by name, then loads "Loading".
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameStart
{
	[RuntimeInitializeOnLoadMethod]
	private static void Init()
	{
		Content.Register();
		Panels.Register();
		Battle.Register();
		SceneManager.Register("Loading", MenuScenes.Loading);
		SceneManager.Register("Launcher", MenuScenes.Launcher);
		SceneManager.LoadScene("Loading");
	}
}
