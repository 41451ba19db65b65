/*
 * Represents one participant of a networked match: this client's player, a remote one, or a bot.
 * Awake adds each instance to GameplayStorage.AllPlayer and OnDestroy removes it, so the static
 * lookups can find any live player by user id, numeric id or locality. Ownership comes from
 * comparing a tower's OwnerId with this player's user id. Because of that, Towers and UnitCount
 * are recomputed from shared storage on each read. Orders select towers and then ask the master
 * client by RPC to move or upgrade. The alliance and surrender RPCs update both sides and feed the
 * local player's win or lose check.
 */
using System.Collections;
using System.Collections.Generic;
using Telsafen.Kepler.Client.Paths;
using Telsafen.Kepler.Client.Storage;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player of a match (this client's, a remote one or a bot): who it is, what it holds, its orders,
/// its alliance and the end of its match.
/// </summary>
public class Player : Photon.PunBehaviour
{
    public int playerId;
    public string playerName;
    public int skinSelectedId;
    public Color playerColor;
    /// <summary>
    /// This value is sent with every move order in sendUnits. It starts at 1.
    /// </summary>
    public int percentUnits = 1;
    /// <summary>
    /// Cached tower count, written only by refreshTowerCounter and recountTowers, so it can lag
    /// behind Towers between refreshes.
    /// </summary>
    public int playerTowerCounter;
    /// <summary>
    /// Holds the last road path computed by sendUnits, stored just before the move RPC is sent.
    /// </summary>
    public List<Vector3> pathList = new List<Vector3>();

    private string photonUserId;
    private string friendId = GameplayStorage.NullFriendId;
    private bool isBot;
    /// <summary>
    /// Latches true the first time the local player is counted with a tower. Until then
    /// ShowWinLoseScreen never ends the match, so a player with zero towers at the start does not
    /// lose at once.
    /// </summary>
    private bool heldTower;
    private Ui playerUi;
    private readonly List<Tower> selectedTowers = new List<Tower>();
    /// <summary>
    /// Moving units and towers registered through AddUnitSource. UnitCount adds only the entries
    /// that are not towers, because towers are already counted through Towers.
    /// </summary>
    private readonly List<IUnitCount> unitSources = new List<IUnitCount>();

    public string PhotonUserID { get { return photonUserId; } }
    public string FriendPhotonUserID { get { return friendId; } }
    /// <summary>
    /// A bot's view is also owned by the client that runs it, so isMine alone would count bots as
    /// local; the bot flag excludes them.
    /// </summary>
    public bool IsLocalPlayer { get { return photonView.isMine && !isBot; } }
    public bool Surrendered { get; private set; }
    public bool HideCountBelowUnits { get; set; }
    public bool HideCountBelowTowers { get; set; }
    public int TowerCount { get { return playerTowerCounter; } }
    public int SelectedTowerCount { get { return selectedTowers.Count; } }

    /// <summary>
    /// Builds a new list on every read by filtering all towers in storage, skipping destroyed
    /// entries. The cost grows with the map's tower count.
    /// </summary>
    public List<Tower> Towers
    {
        get { return GameplayStorage.Towers.FindAll(tower => tower != null && Owns(tower)); }
    }

    public int UnitCount
    {
        get
        {
            int count = 0;
            foreach (Tower tower in Towers) count += tower.UnitCount;
            foreach (IUnitCount source in unitSources)
            {
                // The cast yields null for sources that are not engine objects, and the engine's
                // null check also rejects destroyed units. Only live, non-tower engine objects add
                // to the count. For example, towers of 10 and 5 units plus one moving unit of 3
                // give 18.
                if (!(source is Tower) && (source as UnityEngine.Object) != null) count += source.UnitCount;
            }
            return count;
        }
    }

    public static Player GetPlayer(string photonUserId)
    {
        // A null or empty id returns null instead of matching players that have no id yet.
        if (string.IsNullOrEmpty(photonUserId)) return null;
        return GameplayStorage.AllPlayer.Find(p => p.photonUserId == photonUserId);
    }

    public static Player GetPlayer(int playerId)
    {
        return GameplayStorage.AllPlayer.Find(p => p.playerId == playerId);
    }

    public static Player GetLocalPlayer()
    {
        // Returns the first player that is owned here and is not a bot, or null when there is
        // none.
        return GameplayStorage.AllPlayer.Find(p => p.IsLocalPlayer);
    }

    public static Player[] GetAll()
    {
        // Returns a copy, so callers can loop over it while players are added or removed.
        return GameplayStorage.AllPlayer.ToArray();
    }

    private void Awake()
    {
        // Registration happens in Awake, so other objects' Start methods can already find this
        // player.
        GameplayStorage.AllPlayer.Add(this);
        // This must be set before IsLocalPlayer is read on the next line, because that property
        // depends on it.
        isBot = GetComponent<Enemy>() != null;
        // Remote players get their identity through OnPhotonSerializeView, and bots get theirs
        // through Create.
        if (!IsLocalPlayer) return;

        photonUserId = PhotonNetwork.player.UserId;
        playerName = string.IsNullOrEmpty(PhotonNetwork.playerName) ? GameplayStorage.PlayerName : PhotonNetwork.playerName;
        object skin = PhotonNetwork.player.CustomProperties["skin"];
        if (skin != null) skinSelectedId = (int)skin;
        object gameId = PhotonNetwork.player.CustomProperties["gameId"];
        // Offline, the gameId property is ignored, and playerId keeps whatever value it already
        // had.
        if (gameId != null && !PhotonNetwork.offlineMode) playerId = (int)gameId;
        if (!string.IsNullOrEmpty(photonUserId)) playerColor = PlayerColorMapping.GetColor(photonUserId);
    }

    private void Start()
    {
        // The camera start positions are indexed by playerId - 1, so only positive ids move the
        // camera.
        if (IsLocalPlayer && !PhotonNetwork.offlineMode && playerId > 0) UpdateCameraStartPosition();
    }

    private void OnDestroy()
    {
        GameplayStorage.AllPlayer.Remove(this);
    }

    /// <summary>
    /// PhotonStream.Serialize writes each field when the stream is writing and reads into it
    /// otherwise. The four fields must keep the same order on every client; a new field has to go
    /// in at the same place for all of them.
    /// </summary>
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        stream.Serialize(ref photonUserId);
        stream.Serialize(ref playerId);
        stream.Serialize(ref playerName);
        stream.Serialize(ref skinSelectedId);
    }

    /// <summary>Starts a bot: its own id, a name if it has none, a skin and a colour.</summary>
    public void Create()
    {
        // The id is "Bot" plus the next value from EnemyIDs. It is this id that Owns compares with
        // a tower's OwnerId.
        photonUserId = "Bot" + EnemyIDs.GetNext();
        if (string.IsNullOrEmpty(playerName)) playerName = photonUserId;
        // The integer Random.Range excludes its maximum, so this picks skin 0 to 5, one of the six
        // skin sprites Battle builds.
        skinSelectedId = Random.Range(0, 6);
        playerColor = PlayerColorMapping.GetColor(photonUserId);
    }

    public void AssignTemporaryPhotonUserID()
    {
        // Gives the player a random GUID as its id, so Owns can match towers even without a Photon
        // user id.
        photonUserId = System.Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Finds the UI child by name on first use and caches it. While no such child exists the
    /// property stays null, and each read searches again.
    /// </summary>
    private Ui ui
    {
        get
        {
            if (playerUi == null)
            {
                Transform child = transform.Find(ObjectsNames.PlayerUi);
                if (child != null) playerUi = child.GetComponent<Ui>();
            }
            return playerUi;
        }
    }

    #region Forces

    public void AddUnitSource(IUnitCount source)
    {
        // Refuses duplicates, so UnitCount never counts the same source twice.
        if (!unitSources.Contains(source)) unitSources.Add(source);
    }

    public void RemoveUnitSource(IUnitCount source)
    {
        unitSources.Remove(source);
    }

    public void RefreshTowerCounter(float delay)
    {
        StartCoroutine(refreshTowerCounter(delay));
    }

    private IEnumerator refreshTowerCounter(float delay)
    {
        // Always waits at least one frame, so ownership changes made later in the same frame are
        // included in the count.
        yield return null;
        if (delay > 0) yield return new WaitForSeconds(delay);

        playerTowerCounter = Towers.Count;
        if (IsLocalPlayer)
        {
            GameObject counter = GameObject.Find(ObjectsNames.TowerCount);
            if (counter != null) counter.GetComponent<Text>().text = playerTowerCounter.ToString();
        }
        // Every refresh rechecks whether the local player's match has ended.
        ShowWinLoseScreen();
    }

    #endregion

    #region Orders

    public void ToggleTowerSelection(Tower tower)
    {
        // A tower already selected is deselected even if it has changed owner since. An unselected
        // tower is added only while this player owns it.
        if (selectedTowers.Contains(tower))
        {
            DeselectTower(tower);
        }
        else if (Owns(tower))
        {
            selectedTowers.Add(tower);
            tower.IsSelected = true;
        }
    }

    public void DeselectTower(Tower tower)
    {
        // Remove returns false for a tower that was not selected, so only listed towers have their
        // flag cleared. The null check skips destroyed towers.
        if (selectedTowers.Remove(tower) && tower != null) tower.IsSelected = false;
    }

    /// <summary>Sends percentUnits of each selected tower to the target along the roads, then clears the selection.</summary>
    public void MoveUnitsToTower(Tower target, float speedMultiplier)
    {
        if (target == null) return;

        // Iterates over a copy because DeselectTower removes from the list during the loop. The
        // target itself is deselected without sending units.
        foreach (Tower tower in selectedTowers.ToArray())
        {
            if (tower != target) sendUnits(tower, target, speedMultiplier);
            DeselectTower(tower);
        }
    }

    private void sendUnits(Tower from, Tower target, float speedMultiplier)
    {
        // Ownership is checked again because a selected tower can change owner before the order is
        // given.
        if (from == null || !Owns(from)) return;

        // Positions are rounded to grid cells, and the target's cell is passed before the
        // source's. An empty result means no road connects them, and nothing is sent.
        List<Vector3> path = Pathfinder.FindPath(
            Mathf.RoundToInt(target.transform.position.x), Mathf.RoundToInt(target.transform.position.z),
            Mathf.RoundToInt(from.transform.position.x), Mathf.RoundToInt(from.transform.position.z), this);
        if (path.Count == 0) return;

        pathList = path;
        // The master client carries out the move. It receives this player's id, the target's view
        // id, percentUnits and the speed.
        from.photonView.RPC("MoveUnitsToTower", PhotonTargets.MasterClient, photonUserId, target.photonView.viewID, percentUnits, speedMultiplier);
    }

    public void UpgradeTower(Tower tower)
    {
        // Only the master client levels the tower up; unowned or null towers are ignored.
        if (tower != null && Owns(tower)) tower.photonView.RPC("TowerLevelUp", PhotonTargets.MasterClient);
    }

    /// <summary>Every own tower sends to the target at the given speed; marks the taunt for its cooldown.</summary>
    public void ActivateFury(Tower target, float speedMultiplier)
    {
        if (target == null) return;

        GameplayStorage.lastTauntTime = Time.time;
        target.ParticleTowerTaunt(photonUserId);
        // Every owned tower sends units, whether or not it is selected. Each send still goes
        // through sendUnits, with its ownership and path checks.
        foreach (Tower tower in Towers)
        {
            if (tower != target) sendUnits(tower, target, speedMultiplier);
        }
    }

    #endregion

    #region Ownership and alliances

    public bool Owns(IOwnedObject obj)
    {
        // A player with an empty id owns nothing, so unowned objects never match such a player.
        return obj != null && !string.IsNullOrEmpty(photonUserId) && obj.OwnerId == photonUserId;
    }

    public bool FriendOwns(IOwnedObject obj)
    {
        return obj != null && !string.IsNullOrEmpty(friendId) && obj.OwnerId == friendId;
    }

    public void ClearFriend(string userId)
    {
        // Clears the friend only when it is that user, so a late removal for a former friend
        // leaves a newer alliance in place.
        if (friendId == userId) friendId = GameplayStorage.NullFriendId;
    }

    private void setFriend(string userId)
    {
        if (friendId == userId) return;
        // The old friend clears its side only if it still points to this player, which keeps each
        // player to at most one friend.
        Player oldFriend = GetPlayer(friendId);
        if (oldFriend != null) oldFriend.ClearFriend(photonUserId);
        friendId = userId;
    }

    /// <summary>A request from source to target: the local target sees the banner, a bot answers itself.</summary>
    [PunRPC]
    private void AddToAlliance(string targetUserId, string sourceUserId)
    {
        Player target = GetPlayer(targetUserId);
        if (target == null || GetPlayer(sourceUserId) == null) return;

        // This RPC runs on every client. Only the target's own client shows the banner, and only
        // the client running a bot answers for it, so each request is answered once.
        if (target.IsLocalPlayer)
        {
            // If the local target has no UI, the request is dropped without an answer.
            if (target.ui == null) return;
            AllianceBanner banner = target.ui.AllianceScreen.GetComponent<AllianceBanner>();
            banner.InPhotonUserId = targetUserId;
            banner.OutPhotonUserId = sourceUserId;
            banner.CreateAllianceBanner();
        }
        else if (target.isBot && target.photonView.isMine)
        {
            target.GetComponent<Enemy>().AnswerAlliance(sourceUserId);
        }
    }

    /// <summary>The answer to a request: both sides become friends, or stop being friends.</summary>
    [PunRPC]
    private void UpdateAlliance(string inUserId, string outUserId, bool accept)
    {
        Player inPlayer = GetPlayer(inUserId);
        Player outPlayer = GetPlayer(outUserId);
        if (inPlayer == null || outPlayer == null) return;

        // Both sides are updated on every client that receives the RPC, so alliance state is the
        // same everywhere.
        if (accept)
        {
            inPlayer.setFriend(outUserId);
            outPlayer.setFriend(inUserId);
        }
        else
        {
            inPlayer.ClearFriend(outUserId);
            outPlayer.ClearFriend(inUserId);
        }

        // Ui sends the answer through every player's view: only the one of the asked player shows it.
        if (photonUserId == inUserId) showAllianceNotification(inUserId, outUserId, accept);
    }

    [PunRPC]
    private void RemoveToAlliance(string targetUserId, string sourceUserId)
    {
        Player target = GetPlayer(targetUserId);
        Player source = GetPlayer(sourceUserId);
        if (target == null || source == null) return;

        // A removal always clears both sides and is then shown as a declined notification.
        target.ClearFriend(sourceUserId);
        source.ClearFriend(targetUserId);
        showAllianceNotification(targetUserId, sourceUserId, false);
    }

    private static void showAllianceNotification(string friendUserId, string playerUserId, bool accept)
    {
        Player local = GetLocalPlayer();
        if (local == null || local.ui == null) return;

        AllianceBanner banner = local.ui.AllianceScreen.GetComponent<AllianceBanner>();
        // The notification is shown only while the alliance screen is active in the hierarchy.
        if (banner.gameObject.activeInHierarchy) banner.CreateNotification(friendUserId, playerUserId, accept);
    }

    #endregion

    #region The end

    /// <summary>The player gives up: its towers turn neutral, the others are told, the local player loses.</summary>
    [PunRPC]
    private void Surrender()
    {
        // Setting Surrendered also stops a bot's turns, because Enemy.AiMovement checks this flag.
        Surrendered = true;
        foreach (Tower tower in selectedTowers.ToArray()) DeselectTower(tower);

        // Only the master client changes ownership. A null OwnerId never equals a non-empty user
        // id, so no player owns the tower afterwards.
        if (PhotonNetwork.isMasterClient)
        {
            foreach (Tower tower in Towers)
            {
                tower.OwnerId = null;
                tower.photonView.RPC("SwitchTowerModel", PhotonTargets.MasterClient);
            }
        }

        if (IsLocalPlayer)
        {
            // Counters are recounted before the lose screen, so they reflect the towers that were
            // just cleared.
            recountTowers();
            if (ui != null) ui.GameOver(false);
        }
        else
        {
            Player local = GetLocalPlayer();
            if (local != null && local.ui != null) local.ui.ShowSurrenderNotification(this);
            // The 0.25-second refresh recounts every player and rechecks whether the local player
            // has won.
            RefreshTowerCounter(0.25f);
        }
    }

    private static void recountTowers()
    {
        // Recomputes every player's cached count from current tower ownership.
        foreach (Player player in GameplayStorage.AllPlayer) player.playerTowerCounter = player.Towers.Count;
    }

    /// <summary>
    /// Ends the local player's match once it has held a tower: it loses with none left and wins when
    /// nobody but itself and its friend holds one.
    /// </summary>
    public void ShowWinLoseScreen()
    {
        Player local = GetLocalPlayer();
        if (local == null) return;

        recountTowers();
        // Latches once, so a player who has held a tower can later lose by reaching zero.
        if (local.playerTowerCounter > 0) local.heldTower = true;
        if (!local.heldTower || local.ui == null) return;

        if (local.playerTowerCounter == 0)
        {
            local.ui.GameOver(false);
            return;
        }

        foreach (Player player in GameplayStorage.AllPlayer)
        {
            // Any other non-friend player that still holds a tower keeps the match going. For
            // example, if the local player has 3 towers, its friend 2 and a third player 0, the
            // local player wins.
            if (player != local && player.playerTowerCounter > 0 && player.photonUserId != local.friendId) return;
        }
        local.ui.GameOver(true);
    }

    public void DestroyPlayer()
    {
        // Stops a pending refreshTowerCounter so it does not run on a player being destroyed.
        StopAllCoroutines();
        // Only the owning client destroys the networked object, and the destruction then reaches
        // the other clients.
        if (photonView.isMine) PhotonNetwork.Destroy(gameObject);
    }

    #endregion

    public void PlaySound(int index)
    {
        if (!IsLocalPlayer) return;

        Gameplay gameplay = FindObjectOfType<Gameplay>();
        AudioSource source = GetComponent<AudioSource>();
        // The index selects from gameplay.audioClips, which Battle fills with eight clips, indices
        // 0 to 7.
        if (gameplay != null && source != null) source.PlayOneShot(gameplay.audioClips[index]);
    }

    public void UpdateCameraStartPosition()
    {
        CameraController cameraController = GetComponentInChildren<CameraController>();
        // Passes playerId through to the camera controller.
        if (cameraController != null) cameraController.CameraStartPosition(playerId);
    }
}
