/*
 * Each time it is enabled, shows the stored trophy count and posts that count to the leaderboard
 * service if the ServiceLocator returns one.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinCounter : MonoBehaviour
{
    [SerializeField] private Text winCounter = null;
    private void OnEnable()
    {
        winCounter.text = Telsafen.Kepler.Client.Storage.GameplayStorage.Trophies.ToString();

        var leaderboardService = ServiceLocator.Get<ILeaderboardsController>();
        if (leaderboardService != null)
            leaderboardService.PostToLeaderBoard(Telsafen.Kepler.Client.Storage.GameplayStorage.Trophies , "YOUR_LEADERBOARD_ID");
    }
}
