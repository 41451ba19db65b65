/*
 * Drives the in-match player HUD. Once a second, Update refreshes the minimap and rebuilds the
 * leaderboard while either one is shown. The class also handles game over, leaving the room,
 * surrender, alliance acceptance, unit-percentage selection, the tutorial overlay and the card
 * activation panel. The game manager is found in Start and read later by the surrender flow.
 * ShowPlayerList fills allPlayerArray with new rows and ClearPlayerList destroys them, so the two
 * are used in pairs. GameOver expects this object's parent to carry the Player component.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using Telsafen.Kepler.Client.Storage;
using Telsafen.Kepler.Photon;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class Ui : MonoBehaviour
{
    private const int PlayersCount = 4;
    private const int MinUnitRatioForStroke = 30;

    [Tooltip("A prefab containing a camera, which will be displayed at the very end of a match when the player's GameObject and camera are deleted")]
    [SerializeField]
    private GameObject replacementCameraPrefab;

    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private GameObject surrenderNotificationPrefab;

    // Public variable
    public GameObject playerUI;

    // Serialize Field
    [SerializeField]
    private GameObject gameOverPanel;
    [SerializeField]
    private GameObject allianceScreen;
    [SerializeField]
    private GameObject boardPlayerPrefab;
    [SerializeField]
    private GameObject leaderboardScreen;
    [SerializeField]
    private GameObject[] selectPercentButtons;
    [SerializeField]
    private GameObject[] selectPercentIcon;
    [SerializeField]
    private MiniMap miniMap;
    [SerializeField]
    private GameObject miniMapPanel;
    [SerializeField]
    private GameObject playerListPanel;

    // Tutorial fields
    [SerializeField]
    private GameObject tutorialUi;

    [SerializeField]
    private CardActivationPanel cardActivationPanel;

    public GameObject AllianceScreen
    {
        get => allianceScreen;
        set => allianceScreen = value;
    }

    // Player Array
    private List<GameObject> allPlayerArray;
    private List<Player> playerInGame;
    /// <summary>
    /// Read by Update to decide what to refresh each second; set by OpenMiniMap and OpenPlayerList.
    /// </summary>
    public bool showMap, showBoard;

    private TowarIOGameManager gameManager;

    /// <summary>
    /// Set at the end of GameOver so that later calls return at once.
    /// </summary>
    private bool gameHasEnded = false;

    /// <summary>
    /// Adds up frame time and is reset to 0 after each refresh, so any time past one second is
    /// dropped.
    /// </summary>
    private float timer;
    private float timerRefreshMap;

    private void Start()
    {
        // Cached for Surrender and its dialog callback, which both read MatchDuration.
        gameManager = FindObjectOfType<TowarIOGameManager>();
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (timer >= 1f)
        {
            if (showMap)
            {
                miniMap.RefreshMiniMap();
            }

            // The rows are destroyed and recreated every second, so the order follows the current
            // unit counts.
            if (showBoard)
            {
                ClearPlayerList();
                ShowPlayerList();
            }

            timer = 0f;
        }
    }

    /// <summary>
    /// Does its work at most once, and only for the UI whose parent Player is owned locally. The
    /// flag is set only after the ownership check passes, so a call that returns early does not
    /// block a later one.
    /// </summary>
    public void GameOver(bool isWin)
    {
        if (gameHasEnded)
            return;

        var player = transform.parent.GetComponent<Player>();

        if (player.photonView.isMine == false)
            return;

        playerUI.SetActive(false);
        Camera.main.GetComponent<CameraController>().isGameOver = true;

        // The player's id is sent as player_position with a level complete or fail event named
        // after the active scene.
        Dictionary<string, object> levelParameters = new Dictionary<string, object>
        {
            { "player_position", player.playerId }
        };
        if (isWin)
        {
            AnalyticsEvent.LevelComplete(SceneManager.GetActiveScene().name, levelParameters);
        }
        else
        {
            AnalyticsEvent.LevelFail(SceneManager.GetActiveScene().name, levelParameters);
        }

        // Show end game panel ( EndGame panel and information)
        var playSoundEffect = gameOverPanel.GetComponent<GameOver>().Show(isWin);

        Debug.Log("playSoundEffect: " + playSoundEffect);

        // Play sound effect when it's my win or lose.
        if (playSoundEffect)
        {
            // Show's return value decides whether any clip plays; index 6 of Gameplay.audioClips
            // plays on a win and index 5 on a loss.
            if (isWin)
            {
                audioSource.PlayOneShot(FindObjectOfType<Gameplay>().audioClips[6]);
            }
            else
            {
                audioSource.PlayOneShot(FindObjectOfType<Gameplay>().audioClips[5]);
            }
        }

        cardActivationPanel.gameObject.SetActive(false);

        gameHasEnded = true;
    }

    /// <summary>
    /// Builds one leaderboard row per player, highest unit count first. It replaces allPlayerArray
    /// without destroying the previous rows, so ClearPlayerList has to run before it when rows
    /// already exist, as Update does.
    /// </summary>
    public void ShowPlayerList()
    {
        allPlayerArray = new List<GameObject>();
        playerInGame = new List<Player>();

        foreach (Player pl in Player.GetAll())
        {
            playerInGame.Add(pl);
        }

        // LINQ orderby is a stable sort, so players with equal unit counts keep their
        // Player.GetAll order.
        var q = from x in playerInGame
                orderby x.UnitCount descending
                select x;
        List<Player> playersByUnitCount = q.ToList();

        int playerIdx = 0;

        foreach (Player p in playersByUnitCount)
        {
            playerIdx++;

            GameObject playerBoardInstance = Instantiate(boardPlayerPrefab, transform.position, new Quaternion());
            PlayerBoard playerBoard = playerBoardInstance.GetComponent<PlayerBoard>();

            var skin = FindObjectOfType<Gameplay>();
            // skinSelectedId indexes four parallel icon arrays on Gameplay and must lie within the
            // bounds of each.
            playerBoard.PlayerImage.sprite = skin.playerIcon[p.skinSelectedId];
            playerBoard.TowerImage.sprite = skin.towerIcon[p.skinSelectedId];
            playerBoard.PlayerImageColor.sprite = skin.playerIconColor[p.skinSelectedId];
            playerBoard.TowerImageColor.sprite = skin.towerIconColor[p.skinSelectedId];

            playerBoard.UnitCounter.text = p.UnitCount.ToString();
            playerBoard.TowerCounter.text = p.TowerCount.ToString();

            playerBoard.PlayerName.text = p.playerName;

            var playerColor = PlayerColorMapping.GetColor(p);

            playerBoard.PlayerName.color = playerColor;
            playerBoard.PlayerImageColor.color = playerColor;
            playerBoard.TowerImageColor.color = playerColor;

            // An empty FriendPhotonUserID means the player has no ally; otherwise the icon takes
            // the ally's color.
            if (string.IsNullOrEmpty(p.FriendPhotonUserID))
            {
                playerBoard.AllianceIcon.gameObject.SetActive(false);
            }
            else
            {
                playerBoard.AllianceIcon.gameObject.SetActive(true);
                playerBoard.AllianceIcon.color = PlayerColorMapping.GetColor(p.FriendPhotonUserID);
            }

            // Passing false drops the spawn position, so the row is placed by the leaderboard's
            // layout.
            playerBoardInstance.transform.SetParent(leaderboardScreen.transform, false);

            // playerIdx starts at 1, so the second and fourth rows hide their background Image and
            // the backgrounds alternate.
            if (playerIdx == 2 || playerIdx == 4)
            {
                playerBoardInstance.GetComponent<Image>().enabled = false;
            }

            allPlayerArray.Add(playerBoardInstance);
        }
    }

    /// <summary>
    /// Requires allPlayerArray to have been created by ShowPlayerList. If the main camera sits
    /// under a row, it is first detached at its world position so that it is not destroyed with the
    /// row.
    /// </summary>
    public void ClearPlayerList()
    {
        foreach (GameObject p in allPlayerArray)
        {
            if (Camera.main.transform.IsChildOf(p.transform))
            {
                Camera.main.transform.SetParent(null, true);
            }
            Destroy(p.gameObject);
        }
        allPlayerArray.Clear();
    }

    /// <summary>
    /// Sends UpdateAlliance to all clients through every player's PhotonView, with the banner's in
    /// and out user IDs and true. With N players the RPC goes out N times.
    /// </summary>
    public void AcceptAlliance()
    {
        foreach (Player player in Player.GetAll())
        {
            player.photonView.RPC("UpdateAlliance", PhotonTargets.All, allianceScreen.GetComponent<AllianceBanner>().InPhotonUserId, allianceScreen.GetComponent<AllianceBanner>().OutPhotonUserId, true);
        }
    }

    public void LeaveGame()
    {
        StartCoroutine(leaveGame());
    }

    private IEnumerator leaveGame()
    {
        if (Debug.isDebugBuild)
            Debug.Log("Leaving game: Step 1");

        var cameraPosition = Camera.main.transform.position;
        var cameraRotation = Camera.main.transform.rotation;
        var cameraFov = Camera.main.fieldOfView;

        // Detaching the main camera keeps it from being destroyed along with any object it was
        // parented under.
        Camera.main.transform.SetParent(null);

        // When no IAdsController is registered, ads are skipped. Interstitials are never shown in
        // TutorialScene or when ContentStorage disables them.
        IAdsController adsController = ServiceLocator.Get<IAdsController>();
        if (adsController != null)
        {
            Scene scene = SceneManager.GetActiveScene();
            if (scene.name != "TutorialScene" && !ContentStorage.DisableInterstitialAds)
                adsController.ShowInterstitial();
        }

        FindObjectOfType<TowarIOGameManager>().isExitRoom = true;

        // Offline, every player is destroyed locally, along with the object named Player(Clone).
        // The offline room is then left, the connection closed and offline mode cleared.
        if (PhotonNetwork.offlineMode)
        {
            if (Debug.isDebugBuild)
                Debug.Log("Leaving game: Step 2 (offline)");

            foreach (var player in Player.GetAll())
            {
                player.DestroyPlayer();
            }

            if (Debug.isDebugBuild)
                Debug.Log("Leaving game: Step 3 (offline)");

            Destroy(GameObject.Find("Player(Clone)"));

            if (Debug.isDebugBuild)
                Debug.Log("Leaving game: Step 4 (offline)");

            PhotonNetwork.LeaveRoom();
            PhotonNetwork.Disconnect();
            PhotonNetwork.offlineMode = false;

            if (Debug.isDebugBuild)
                Debug.Log("Leaving game: Step 5 (offline)");
        }
        else
        {
            if (Debug.isDebugBuild)
                Debug.Log("Leaving game: Step 2 (online)");

            // Online, locally owned players are only retagged UnPlayer, not destroyed, before the
            // room is left and the connection closed.
            foreach (var player in Player.GetAll())
            {
                if (player.photonView.isMine)
                {
                    player.tag = "UnPlayer";
                }
            }

            if (Debug.isDebugBuild)
                Debug.Log("Leaving game: Step 3 (online)");

            PhotonNetwork.LeaveRoom();

            if (Debug.isDebugBuild)
                Debug.Log("Leaving game: Step 4 (online)");

            PhotonNetwork.Disconnect();

            if (Debug.isDebugBuild)
                Debug.Log("Leaving game: Step 5 (online)");
        }

        // The replacement camera is spawned, then two frames pass before the Launcher scene loads
        // asynchronously.
        Instantiate(replacementCameraPrefab);
        yield return null;

        yield return null;

        if (Debug.isDebugBuild)
            Debug.Log("Leaving game: Step 6");

        SceneManager.LoadSceneAsync("Launcher");
    }

    /// <summary>
    /// Only logs an Amplitude event, LEAVE_SINGLE_GAME when offline and LEAVE_GAME otherwise; it
    /// does not leave the room.
    /// </summary>
    public void FixLeave()
    {
        if (PhotonNetwork.offlineMode)
        {
            Amplitude.Instance.logEvent("LEAVE_SINGLE_GAME");
        }
        else
        {
            Amplitude.Instance.logEvent("LEAVE_GAME");
        }
    }

    /// <summary>
    /// Sets percentUnits on the players whose IsLocalPlayer is true, then updates the selection
    /// icons.
    /// </summary>
    public void SetPercentUnitDamage(int percent)
    {
        foreach (Player player in Player.GetAll())
        {
            if (player.IsLocalPlayer)
            {
                player.percentUnits = percent;
            }
        }

        RefreshPercentSelectButton(percent);
    }

    /// <summary>
    /// Hides one icon per button, so selectPercentIcon must be at least as long as
    /// selectPercentButtons. Values 0 and 1 both light icon 0, 2 lights icon 1 and 4 lights icon 2;
    /// any other value, such as 3, leaves every icon hidden.
    /// </summary>
    public void RefreshPercentSelectButton(int percent)
    {
        for (int i = 0; i < selectPercentButtons.Length; i++)
        {
            selectPercentIcon[i].SetActive(false);
        }

        switch (percent)
        {
            case 0:
                selectPercentIcon[0].SetActive(true);
                break;
            case 1:
                selectPercentIcon[0].SetActive(true);
                break;
            case 2:
                selectPercentIcon[1].SetActive(true);
                break;
            case 4:
                selectPercentIcon[2].SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Showing turns the overlay on and makes the player UI non-interactable. Hiding triggers the
    /// Animator's Hide state, restores input at once and turns the overlay off after one second via
    /// HideTutorial. Invoke finds that method by name, so renaming it breaks the call.
    /// </summary>
    public void TutorialUi(bool show)
    {
        if (show)
        {
            tutorialUi.SetActive(true);
            playerUI.GetComponent<CanvasGroup>().interactable = false;
        }
        else
        {
            tutorialUi.GetComponent<Animator>().SetTrigger("Hide");
            playerUI.GetComponent<CanvasGroup>().interactable = true;
            Invoke("HideTutorial", 1f);
        }
    }

    public void HideTutorial()
    {
        tutorialUi.SetActive(false);
    }

    public void CompleteTutorialButton()
    {
        FindObjectOfType<TutorialController>().CompleteTutorial(false);
    }

    public void RateGame()
    {
        Amplitude.Instance.logEvent("RATED_GAME");
        Application.OpenURL("market://details?id=" + Application.identifier);
        GameplayStorage.Rated = 1;
    }

    /// <summary>
    /// Showing refreshes the map at once instead of waiting up to a second for Update.
    /// </summary>
    public void OpenMiniMap(bool show)
    {
        if (show)
        {
            showMap = true;
            miniMapPanel.SetActive(true);
            miniMap.RefreshMiniMap();
        }
        else
        {
            showMap = false;
            miniMapPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Hiding clears the rows and turns off showBoard, so Update stops rebuilding them.
    /// </summary>
    public void OpenPlayerList(bool show)
    {
        if (show)
        {
            ShowPlayerList();
            showBoard = true;
            playerListPanel.SetActive(true);
        }
        else
        {
            ClearPlayerList();
            showBoard = false;
            playerListPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Uses the early-surrender message when MatchDuration is below
    /// GameSettings.SurrenderPenaltyTime, then listens for the dialog's CloseEvent.
    /// </summary>
    public void Surrender()
    {
        var dialogManager = FindObjectOfType<DialogManager>();

        string title = Localization.Get("surrender");
        string message;
        if (gameManager.MatchDuration < GameSettings.SurrenderPenaltyTime)
        {
            message = Localization.Get("surrender-early-message");
        }
        else
        {
            message = Localization.Get("surrender-message");
        }
        string okButton = Localization.Get("ok");
        string cancelButton = Localization.Get("cancel");

        var dialog = dialogManager.ShowConfirmationDialog(title, message, okButton, cancelButton);
        dialog.CloseEvent.AddListener(onCloseSurrenderDialog);
    }

    /// <summary>
    /// On confirmation, an early surrender by the same threshold turns off trophies for this game
    /// before the Surrender RPC goes to all clients from the local player's view. MatchDuration is
    /// read again here, so time spent with the dialog open counts. Cancelling does nothing.
    /// </summary>
    private void onCloseSurrenderDialog(ConfirmationDialog dialog, bool confirmed)
    {
        if (confirmed)
        {
            Player localPlayer = Player.GetLocalPlayer();
            if (gameManager.MatchDuration < GameSettings.SurrenderPenaltyTime)
            {
                GameplayStorage.trophiesEnabledThisGame = false;
            }
            localPlayer.photonView.RPC("Surrender", PhotonTargets.All);
        }
    }

    /// <summary>
    /// Each call spawns its own notification object showing the player's name.
    /// </summary>
    public void ShowSurrenderNotification(Player player)
    {
        GameObject surrender = Instantiate(surrenderNotificationPrefab);
        surrender.GetComponent<SurrenderNotification>().ShowSurrenderNotification(player.playerName);
    }

    /// <summary>
    /// Acts as a toggle: closes the card activation panel if PanelManager already has one open,
    /// otherwise asks PanelManager to open it. The local variable hides the serialized field of the
    /// same name.
    /// </summary>
    public void ShowCardActivationPanel()
    {
        var panelManager = FindObjectOfType<PanelManager>();
        var cardActivationPanel = panelManager.GetPanel<CardActivationPanel>();
        if (cardActivationPanel != null)
        {
            cardActivationPanel.Close();
        }
        else
        {
            panelManager.ShowCardActivationPanel();
        }
    }

    /// <summary>
    /// The class name in brackets, e.g. "[Ui] ".
    /// </summary>
    string debugName => "[" + GetType().Name + "] ";
}
