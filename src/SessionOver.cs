/*
 * Ends a match by ranking every player by towers held, filling the leaderboard screen with one row
 * per player, and giving the local human player trophies, energy changes and analytics events for
 * their rank. Show builds the rows and calls SetAward only for the player's own non-Enemy player.
 * SetAward writes to GameplayStorage and EnergyController. The button on this object is locked
 * while the board is built and unlocked one second later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Telsafen.Kepler.Client.Storage;

// This script calculates players placement, displays everything
// Calculates and gives out rewards
public class SessionOver : MonoBehaviour
{
    /// <summary>
    /// Stays null until Show first runs, so it also works as the flag that makes later Show calls
    /// return at once.
    /// </summary>
    List<Player> playerInGame;

    [SerializeField]
    private GameObject cupBlock;
    [SerializeField]
    private Text cupBlockText;
    [SerializeField]
    private GameObject energyBlock;
    [SerializeField]
    private GameObject boardPlayerPrefab;
    [SerializeField]
    private GameObject leaderboardScreen;

    /// <summary>
    /// Locks the button for a second, ranks players by towers held and adds one board row each in
    /// rank order, once.
    /// </summary>
    public void Show()
    {
        Debug.Log(debugName + "Show()");
        if (playerInGame != null) return;
        GetComponent<Button>().interactable = false;

        Amplitude.Instance.logEvent("SESSION_OVER");

        playerInGame = new List<Player>();
        //trying for best player template
        foreach (Player player in Player.GetAll())
        {
            playerInGame.Add(player);
        } // getting players from pun player and sort them by towers count
        // OrderByDescending is a stable sort, so players with equal tower counts keep the order
        // that Player.GetAll returned.
        List<Player> bestPlayers = playerInGame.OrderByDescending(pl => pl.playerTowerCounter).ToList();

        // Holds the 1-based rank: it is incremented before use, so the first row is rank 1.
        int topId = 0;
        //reward gameobject
        foreach (Player best in bestPlayers)
        {
            topId++;
            GameObject boardRow = Instantiate(boardPlayerPrefab, transform.position, transform.rotation);
            // The Enemy check keeps AI players that this client owns from earning the reward, so
            // only the local human's rank reaches SetAward.
            if (best.photonView.isMine && (best.GetComponent<Enemy>() == false))
            {
                SetAward(topId);
            } // if it is real player instantiate cup
            boardRow.GetComponent<PlayerBoard>().TowerImage.color = PlayerColorMapping.GetColor(best);
            boardRow.GetComponent<PlayerBoard>().TowerCounter.text = best.playerTowerCounter.ToString();
            boardRow.GetComponent<PlayerBoard>().PlayerName.text = best.playerName;
            boardRow.GetComponent<PlayerBoard>().PlayerName.color = PlayerColorMapping.GetColor(best);
            //players will be placed in leaderboard in order
            boardRow.transform.SetParent(leaderboardScreen.transform, false);
        }
        // Invoke finds ButtonEnable by its string name, so renaming that method silently stops the
        // button from unlocking.
        Invoke("ButtonEnable", 1f);
    }

    void SetAward(int topId)
    {
        Debug.Log(debugName + "SetAward(" + topId + ")");
        // In offline mode both reward blocks are hidden and the method returns before trophies,
        // energy or analytics change.
        if (PhotonNetwork.offlineMode)
        {
            Debug.Log(debugName + "OFFLINE. Reward will not be saved!");
            cupBlock.SetActive(false);
            energyBlock.SetActive(false);
            return;
        }
        // Rank 1 gains 3 trophies, shows the energy block and keeps its energy. Ranks 2 and 3 gain
        // 2 and 1 and spend energy. Rank 4 gains nothing and spends energy.
        if (topId == 1)
        {
            cupBlock.SetActive(true);
            energyBlock.SetActive(true);
            int trophies = 3;
            cupBlockText.text = "   + " + trophies + Localization.Get("trophies");
            Amplitude.Instance.logEvent("GAMES_WIN");

            GameplayStorage.Trophies += trophies;
        }
        if (topId == 2)
        {
            cupBlock.SetActive(true);
            energyBlock.SetActive(false);
            int trophies = 2;
            cupBlockText.text = "   + " + trophies + Localization.Get("trophies");

            // Energy is spent only after the tutorial. For example, with 2 charges RemoveEnergy
            // leaves 1 and starts a one-day refill deadline.
            if (GameplayStorage.HasPlayedTutorial) EnergyController.RemoveEnergy();

            Amplitude.Instance.logEvent("GAMES_LOSE");

            GameplayStorage.Trophies += trophies;
        }
        if (topId == 3)
        {
            cupBlock.SetActive(true);
            energyBlock.SetActive(false);
            int trophies = 1;
            // Rank 3 uses the singular "trophy" key because it gains only one.
            cupBlockText.text = "   + " + trophies + Localization.Get("trophy");

            if (GameplayStorage.HasPlayedTutorial) EnergyController.RemoveEnergy();

            Amplitude.Instance.logEvent("GAMES_LOSE");

            GameplayStorage.Trophies += trophies;
        }
        if (topId == 4)
        {
            cupBlock.SetActive(false);
            energyBlock.SetActive(false);

            if (GameplayStorage.HasPlayedTutorial) EnergyController.RemoveEnergy();

            Amplitude.Instance.logEvent("GAMES_LOSE");
        }
        // Ranks outside 1 to 4 only log a warning, and the cup and energy blocks keep their
        // previous state.
        if (topId < 1 || topId > 4)
        {
            Debug.LogWarning(debugName + "Unrecognized topId " + topId);
        }
    }

    void ButtonEnable()
    {
        GetComponent<Button>().interactable = true;
    }

	/// <summary>
	/// Prefixes log lines with the runtime type name in brackets.
	/// </summary>
	private string debugName {
		get {
			return "[" + GetType().Name + "] ";
		}
	}
}
