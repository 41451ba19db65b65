/*
 * Shows short-lived alliance panels as children of this object. CreateAllianceBanner makes at most
 * one banner per outgoing user id, fills it with that player's name and colour, plays a sound and
 * removes it after 7 seconds. CreateNotification, which Photon can call remotely, makes a panel
 * with two player names and an accept or reject icon and removes it after 3 seconds. Callers set
 * OutPhotonUserId and InPhotonUserId before calling CreateAllianceBanner. Both paths end in
 * WaitToDestroy, which leaves the actual removal to the panel's AllianceBannerButton.
 */
using Telsafen.Kepler.Client.Alliance;
using Telsafen.Kepler.Client.Storage;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Photon;

public class AllianceBanner : PunBehaviour
{
    /// <summary>
    /// Path to the name label inside bannerPrefab: the child PanelParent, then its child
    /// PlayerName.
    /// </summary>
    private const string ChildBanner = "PanelParent";
    private const string PlayerName = "PlayerName";

    /// <summary>
    /// Photon user id of the player the banner shows; it is copied onto each spawned banner so
    /// later calls can spot duplicates.
    /// </summary>
    [SerializeField]
    private string outUserId;

    [SerializeField]
    private string inUserId;

    [SerializeField]
    private GameObject bannerPrefab;

    [SerializeField]
    private GameObject notificationPrefab;

    private string userOneName;
    private string userTwoName;

    public string OutPhotonUserId
    {
        get
        {
            return this.outUserId;
        }

        set
        {
            this.outUserId = value;
        }
    }

    public string InPhotonUserId
    {
        get
        {
            return this.inUserId;
        }

        set
        {
            this.inUserId = value;
        }
    }

    public void CreateAllianceBanner()
    {
        // Each object tagged AlliancePanel is read through its AllianceBannerButton, and a match
        // on OutPhotonUserId means a banner for this player is already up, so no second one is
        // made.
        var existingBanners = GameObject.FindGameObjectsWithTag("AlliancePanel");

        foreach(var existingBanner in existingBanners)
        {
            if(existingBanner.GetComponent<AllianceBannerButton>().OutPhotonUserId == this.OutPhotonUserId)
            {
                return;
            }
        }
		GameObject banner = Instantiate<GameObject>(this.bannerPrefab, base.transform);
		// SetParent with worldPositionStays false keeps the prefab's local layout relative to this
		// panel.
		banner.transform.SetParent(base.transform, false);
		var outPlayer = Player.GetPlayer(this.outUserId);
        var inPlayer = Player.GetPlayer(this.inUserId);

        if(!this.gameObject.activeInHierarchy)
            Debug.Log("Called CreateAllianceBanner() on inactive AllianceBanner "+this.gameObject.name);
        banner.GetComponent<AllianceBannerButton>().OutPhotonUserId = this.outUserId;
        banner.transform.Find(ChildBanner).Find(PlayerName).GetComponent<Text>().text = outPlayer.playerName;
		banner.transform.Find(ChildBanner).Find(PlayerName).GetComponent<Text>().color = PlayerColorMapping.GetColor(outPlayer);

		// Plays the clip at index 7 of the Gameplay component's list once through this object's
		// AudioSource.
		this.GetComponent<AudioSource>().PlayOneShot(FindObjectOfType<Gameplay>().audioClips[7]);

        // A banner that is not active in the hierarchy, for example because this panel is hidden,
        // is destroyed at once instead of being given a timed coroutine.
        if(banner.activeInHierarchy)
		    this.StartCoroutine(this.WaitToDestroy(banner, 7));
        else
            GameObject.Destroy(banner);

    }

    [PunRPC]
    public void CreateNotification(string friendUserID, string playerUserID, bool isAccept)
    {
        // When the parent object is inactive, the method returns before anything is instantiated.
        if (!this.transform.parent.gameObject.activeSelf)
            return; // No need for notification while on home

        GameObject notification = Instantiate<GameObject>(this.notificationPrefab, base.transform);
        notification.transform.SetParent(base.transform, false);

		// playerUserID supplies the first name and friendUserID the second, which is the reverse
		// of the parameter order.
		Player playerUserOne = Player.GetPlayer(playerUserID);
		Player playerUserTwo = Player.GetPlayer(friendUserID);

		userOneName = playerUserOne.playerName;
		userTwoName = playerUserTwo.playerName;

		AllianceBannerButton bannerButton = notification.transform.GetComponent<AllianceBannerButton>();
		bannerButton.FirstPlayerName.text = userOneName;
		bannerButton.FirstPlayerName.color = PlayerColorMapping.GetColor(playerUserOne);
		bannerButton.SecondPlayerName.text = userTwoName;
		bannerButton.SecondPlayerName.color = PlayerColorMapping.GetColor(playerUserTwo);

        // NotificationSprite index 0 is used for an accepted request and index 1 for any other.
        if (isAccept)
            bannerButton.NotificationImage.sprite = bannerButton.NotificationSprite[0];
        else
            bannerButton.NotificationImage.sprite = bannerButton.NotificationSprite[1];

        this.StartCoroutine(this.WaitToDestroy(notification, 3));
    }

    /// <summary>
    /// Checks the object both before and after the wait, because it may be destroyed elsewhere
    /// during the delay. Unity's null comparison also catches destroyed objects. It then fires the
    /// Hide trigger and lets AllianceBannerButton.DestroyPanel finish the removal.
    /// </summary>
    IEnumerator WaitToDestroy(GameObject go, float waitTime)
    {
        if (go != null)
        {
            yield return new WaitForSeconds(waitTime);

            if (go != null)
            {
                go.GetComponent<AllianceBannerButton>().Anim.SetTrigger("Hide");
                go.GetComponent<AllianceBannerButton>().DestroyPanel();
            }
        }
    }

    private string debugName
    {
        get
        {
            return "[" + this.GetType().Name + "] ";
        }
    }
}
