/*
 * Drives a tower pop-up with alliance, taunt and close actions for a target player. Start picks
 * which alliance buttons appear from the player count, tutorial state and existing alliance.
 * Offline and in bot matches the count comes from Player.GetAll instead of the Photon list. The
 * target id must be set before Start, and PopUpTower before any action.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUp : MonoBehaviour
{
    private string targetUserId;

    private string sourceUserId;

    private Tower popUpTower;

    [SerializeField]
    private GameObject addAllianceButton, removeAllianceButton;

    [SerializeField]
    private GameObject[] tutorialTextObject;

    /// <summary>
    /// Set in Start when the last taunt is more recent than the fury cooldown; TauntTower then only
    /// hides the pop-up.
    /// </summary>
    private bool furyLocked;

    /// <summary>
    /// Filled only offline or in bot matches; each read sits behind the same offline check, so it
    /// is not read while null.
    /// </summary>
    private System.Collections.Generic.List<Player> playerListOffline;

    public string TargetUserId
    {
        get
        {
            return targetUserId;
        }

        set
        {
            targetUserId = value;
        }
    }

    public string SourceUserId
    {
        get
        {
            return sourceUserId;
        }

        set
        {
            sourceUserId = value;
        }
    }

    public Tower PopUpTower
    {
        get
        {
            return popUpTower;
        }

        set
        {
            popUpTower = value;
        }
    }

    // Use this for initialization
    public void Start()
    {
        // Add, Remove button behaviour for remote opten
        var remotePlayer = Player.GetPlayer(targetUserId);
        var localPlayer = Player.GetLocalPlayer();
        var players = Player.GetAll();

        // Copies the enumeration into a list so its size can be counted below.
        if (PhotonNetwork.offlineMode || Telsafen.Kepler.Client.Storage.GameplayStorage.isBotMatch)
        {
            this.playerListOffline = new System.Collections.Generic.List<Player>();
            foreach (Player p in players)
                this.playerListOffline.Add(p);
        }
        
        if (remotePlayer == null)
        {
            addAllianceButton.SetActive(false);
            removeAllianceButton.SetActive(false);
        }
        else
        {
            bool offline = PhotonNetwork.offlineMode || Telsafen.Kepler.Client.Storage.GameplayStorage.isBotMatch;

            // For example, an online room of 2 hides the add button and a room of 3 shows it,
            // before the checks below adjust it.
            if ((!offline && PhotonNetwork.playerList.Length <= 2) || (offline && this.playerListOffline.Count <= 2))
            {
                addAllianceButton.SetActive(false);
            }
            else
            {
                addAllianceButton.SetActive(true);
            }
            
            // During the tutorial the add button is made non-interactable and the tutorial texts
            // are shown.
            if (Camera.main.GetComponent<CameraController>().isTutorial)
            {
                addAllianceButton.GetComponent<Button>().interactable = false;

                foreach (var textObject in tutorialTextObject)
                    textObject.SetActive(true);
            }
            else
            {
                addAllianceButton.GetComponent<Button>().interactable = true;
            }

            // An existing alliance with the target replaces the add button with the remove button,
            // overriding the visibility set above.
            if (localPlayer.FriendPhotonUserID == targetUserId)
            {
                addAllianceButton.SetActive(false);
                removeAllianceButton.SetActive(true);
            }
            else if (localPlayer.FriendPhotonUserID != targetUserId)
            {
                removeAllianceButton.SetActive(false);

                // Offline, an active object named Tutorial keeps the add button visible even with
                // two or fewer players.
                if ((!offline && PhotonNetwork.playerList.Length <= 2) ||
                     (offline && this.playerListOffline.Count <= 2 && !GameObject.Find("Tutorial")))
                {
                    addAllianceButton.SetActive(false);
                }
                else
                {
                    addAllianceButton.SetActive(true);
                }

                #region lock fury
                // Fury is only checked for locking when the target is not already the local
                // player's ally.
                if (Time.time - Telsafen.Kepler.Client.Storage.GameplayStorage.lastTauntTime < GameSettings.FuryCooldown)
                {
                    furyLocked = true;
                }

                #endregion
            }
        }
    }

    public void AddToAlliance()
    {
        Player source = Player.GetPlayer(sourceUserId);
        Player target = Player.GetPlayer(targetUserId);
        // Offline or in bot matches the RPC goes through the source player's view, online through
        // the target's; a missing player skips the RPC, but the pop-up still hides.
        if (PhotonNetwork.offlineMode || Telsafen.Kepler.Client.Storage.GameplayStorage.isBotMatch)
        {
            if (source != null) source.photonView.RPC("AddToAlliance", PhotonTargets.All, targetUserId, sourceUserId);
        }
        else
        {
            if (target != null) target.photonView.RPC("AddToAlliance", PhotonTargets.All, targetUserId, sourceUserId);
        }

        PopUpTower.PopUpHide();
    }

    public void RemoveToAlliance()
    {
        Player source = Player.GetPlayer(sourceUserId);
        Player target = Player.GetPlayer(targetUserId);
        if (PhotonNetwork.offlineMode || Telsafen.Kepler.Client.Storage.GameplayStorage.isBotMatch)
        {
            if (source != null) source.photonView.RPC("RemoveToAlliance", PhotonTargets.All, targetUserId, sourceUserId);
        }
        else
        {
            if (target != null) target.photonView.RPC("RemoveToAlliance", PhotonTargets.All, targetUserId, sourceUserId);
        }

       PopUpTower.PopUpHide();
    }

    public void TauntTower()
    {
        // The pop-up hides before the local player's fury is activated on this tower, unless
        // it opened while fury was locked.
        PopUpTower.PopUpHide();
        if (!furyLocked) Player.GetLocalPlayer().ActivateFury(popUpTower, 1f);
    }

    public void ClosePopUp()
    {
        PopUpTower.PopUpHide();
    }

    private string debugName
    {
        get
        {
            return "[" + GetType().Name + "] ";
        }
    }
}
