/*
 * Shows the end-of-match screen once per online room, ranks the players, and on non-tutorial
 * matches awards trophies stored in GameplayStorage. Show picks the win or lose screen and
 * activates its panels. On a battle win it then calls enableDoubleRewardsButton, runs the
 * rate-prompt checks, and calls RefreshCounter and TimeUtcLoad in that order. The field
 * newTrophies holds the amount shown as "+N" on both cup texts. AddDoubleCups reads it to grant
 * the doubled reward after DoubleCupAds starts a rewarded video. The static lastRoom is shared by
 * every instance, so a room name already handled makes Show return false.
 */
using Telsafen.Kepler.Client.Storage;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class GameOver : MonoBehaviour
{
	[SerializeField]
	private GameOverScreen winScreen;
	[SerializeField]
	private GameOverScreen loseScreen;
	[SerializeField]
	private GameObject ratePanel;

	/// <summary>
	/// Trophies granted by the current Show call. The daily bonus raises it, a bought subscription
	/// triples it, and both AddDoubleCups and RefreshCounter read it.
	/// </summary>
	private int newTrophies;

	static string lastRoom;

	private string debugName
	{
		get
		{
			return "[" + GetType().Name + "] ";
		}
	}

	public bool Show(bool isWin)
	{
		winScreen.Validate();
		loseScreen.Validate();

		Debug.Log(debugName + "Show(isWin = " + isWin + ")");

		// Offline matches skip this guard, so offline rooms can show the screen every time and
		// never touch lastRoom.
		if (PhotonNetwork.inRoom && !PhotonNetwork.offlineMode) {
			if (PhotonNetwork.room.Name == lastRoom) {
				Debug.Log (debugName + " ALREADY DISPLAYED GAME OVER FOR THIS ROOM. ABORTING");
				return false;
			}

			lastRoom = PhotonNetwork.room.Name;	
		}


		Player localPlayer = null;
		int playersWithTowers = 0;
		List<Player> sortedPlayers = new List<Player>();
		// Counts players still holding towers; one means a solo win and two an alliance win in the
		// trophy table below.
		foreach (Player player in Player.GetAll())
		{
			if (player.IsLocalPlayer)
				localPlayer = player;

			sortedPlayers.Add(player);

			if (player.TowerCount > 0)
				playersWithTowers += 1;
		}

		if (!localPlayer.Surrendered)
			GameObject.FindObjectOfType<GameSparksService>().ReportMatchCompleted();

		// Orders players by tower count, highest first. Players with no towers tie, except that
		// the local player goes ahead of them. Example: towers 5, 0 (local), 0 give the local
		// player rank 2, not 3.
		sortedPlayers.Sort(
			delegate (Player x, Player y)
			{
				if (x == y)
					return 0;

				if (x.TowerCount == 0 && y.TowerCount == 0)
				{
					if (x == localPlayer)
						return -1;
					else if (y == localPlayer)
						return 1;
					else
						return 0;
				}

				return y.TowerCount - x.TowerCount;
			}
		);

		int localPlayerRank = sortedPlayers.IndexOf(localPlayer) + 1;

		IAchievementService achievementService = ServiceLocator.Get<IAchievementService>();

		if (isWin)
		{
			if (localPlayerRank > 2)
				Debug.LogWarning(debugName + " local player had rank " + localPlayerRank + " but still won?");

			winScreen.ownerPanel.SetActive(true);

			if (SceneManager.GetActiveScene().name == LevelsNames.TutorialSceneName)
			{
				GameplayStorage.TimesBeatenTutorial++;
				if (GameplayStorage.TimesBeatenTutorial >= 2) {
					if (achievementService != null) {
						achievementService.UnlockReplayTutorialAchievement ();
					}
				}
				winScreen.tutorialPanel.SetActive(true);
			}
			else
			{
				Amplitude.Instance.logEvent ("GAMES_WIN");

				winScreen.battlePanel.SetActive(true);

				// Runs before the rate check, which may hide the double button again and show the
				// rate panel instead.
				enableDoubleRewardsButton();

				// A counter of 0 means no prompt yet: the first win with at least 30 trophies and
				// no rating shows the prompt and sets the next trigger to 50. After that, a win
				// shows it only when trophies equal the counter exactly, then moves the counter 50
				// higher, e.g. from 50 to 100.
				if (GameplayStorage.RateWinCounter == 0) {
					if (GameplayStorage.Trophies >= 30 && GameplayStorage.Rated == 0) {
						winScreen.doubleAwardsButton.SetActive (false);
						ratePanel.SetActive (true);
						GameplayStorage.RateWinCounter = 50;
					}
				}
				else if (GameplayStorage.RateWinCounter == GameplayStorage.Trophies && GameplayStorage.Rated == 0) {
					winScreen.doubleAwardsButton.SetActive (false);
					ratePanel.SetActive (true);
					GameplayStorage.RateWinCounter += 50;
				}


				// Matches without trophies hide the cup and double button and return before any
				// trophy, achievement or daily bonus step.
				if (!GameplayStorage.trophiesEnabledThisGame) {
					winScreen.cupPanel.SetActive(false);
					winScreen.doubleAwardsButton.SetActive (false);
					return true;
				}

				winScreen.cupPanel.SetActive(true);

				newTrophies = 0;
				// A solo win gives 3 trophies at level 1, 4 up to level 5 and 5 above. An alliance
				// of two earns one less at each level, and any other count earns none.
				if (playersWithTowers == 1)
				{
					if (GameplayStorage.PlayerLevel == 1) {
						newTrophies = 3;
					} else if (GameplayStorage.PlayerLevel <= 5) {
						newTrophies = 4;
					} else {
						newTrophies = 5;
					}

					if (achievementService != null)
					{
						achievementService.IncrementSoloWins(1);

						if (FindObjectOfType<Telsafen.Kepler.Photon.TowarIOGameManager>().MatchDuration < 300)
							achievementService.UnlockSpeedRunAchievement();

						string activeSceneName = SceneManager.GetActiveScene().name;
						switch (activeSceneName)
						{
						case LevelsNames.BattleSceneName:
							achievementService.UnlockWinOnMapAchievement(1);
							break;
						case LevelsNames.BattleSceneTwoName:
							achievementService.UnlockWinOnMapAchievement(2);
							break;
						case LevelsNames.BattleSceneThreeName:
							achievementService.UnlockWinOnMapAchievement(3);
							break;
						case LevelsNames.BattleSceneFourName:
							achievementService.UnlockWinOnMapAchievement(4);
							break;
						case LevelsNames.BattleSceneFiveName:
							achievementService.UnlockWinOnMapAchievement(5);
							break;
						}
					}
				}
				else if (playersWithTowers == 2)
				{
					if (GameplayStorage.PlayerLevel == 1) {
						newTrophies = 2;
					} else if (GameplayStorage.PlayerLevel <= 5) {
						newTrophies = 3;
					} else {
						newTrophies = 4;
					}

					if (achievementService != null)
						achievementService.Increment5AllianceWinsAchievement(1);
				}

				if (newTrophies > 0)
				{
					GameplayStorage.Trophies += newTrophies;
					RefreshCounter(winScreen.cupPanel);
				}

				//3x if subscribe
				if (GameplayStorage.IsBought == 1){
					newTrophies *= 3;
				}

				//turn off if rateus was acceted
				if (ratePanel.activeSelf) {
					winScreen.doubleAwardsButton.SetActive (false);
				}

				// The daily bonus is added after the tripling, so it is not tripled, but it does
				// raise the amount AddDoubleCups later adds.
				TimeUtcLoad();
			}
		}
		else
		{
			if (localPlayerRank == 1)
				Debug.LogWarning(debugName + " local player had highest rank but still lost?");

			loseScreen.ownerPanel.SetActive(true);

			if (SceneManager.GetActiveScene().name == LevelsNames.TutorialSceneName)
			{
				loseScreen.tutorialPanel.SetActive(true);
			}
			else
			{
                Amplitude.Instance.logEvent ("GAMES_LOSE");

				loseScreen.battlePanel.SetActive(true);

				if (!GameplayStorage.trophiesEnabledThisGame) {
					loseScreen.cupPanel.SetActive(false);
					loseScreen.doubleAwardsButton.SetActive (false);
					return true;
				}

				// Rank 2 earns 2 trophies and rank 3 earns 1. Every other rank takes the
				// last-place branch and hides the cup and double button.
				switch (localPlayerRank)
				{
				case 2:
					newTrophies = 2;
					GameplayStorage.Trophies += newTrophies;
					RefreshCounter(loseScreen.cupPanel);
					break;
				case 3:
					newTrophies = 1;
					GameplayStorage.Trophies += newTrophies;
					RefreshCounter(loseScreen.cupPanel);
					break;
				default:
					if (achievementService != null)
						achievementService.UnlockLastPlaceAchievement();

					loseScreen.cupPanel.SetActive(false);
					loseScreen.doubleAwardsButton.SetActive(false);
					break;
				}
			}

		}

		return true;
	}

	/// <summary>
	/// Acts only when a rewarded video is ready. The double button then follows
	/// trophiesEnabledThisGame on both screens and the rate panel is hidden. With no ads controller
	/// or no ready video, nothing changes.
	/// </summary>
	private void enableDoubleRewardsButton()
	{
		IAdsController adsController = ServiceLocator.Get<IAdsController>();
		if (adsController != null &&
			adsController.IsReady("rewardedVideo")
		)
		{
			if (GameplayStorage.trophiesEnabledThisGame) {
				winScreen.doubleAwardsButton.SetActive (true);
				loseScreen.doubleAwardsButton.SetActive (true);
			} else {
				winScreen.doubleAwardsButton.SetActive (false);
				loseScreen.doubleAwardsButton.SetActive (false);
			}

			ratePanel.SetActive(false);
		}
	}

	// on uts load complete
	private void TimeUtcLoad()
	{
		// Grants the daily bonus: 10 trophies for levels 1 to 3, 12 for 4 to 7 and 15 from 8. A
		// level of 0 or below gets nothing but still consumes the bonus through Reset.
		if (DailyBonus.IsAvailable)
		{
			//give cups
			if (GameplayStorage.PlayerLevel > 0 && GameplayStorage.PlayerLevel < 4)
			{
				GameplayStorage.Trophies += 10;
				newTrophies += 10;
			}else if (GameplayStorage.PlayerLevel >= 4 && GameplayStorage.PlayerLevel < 8)
			{
				GameplayStorage.Trophies += 12;
				newTrophies += 12;
			}else if (GameplayStorage.PlayerLevel >= 8)
			{
				GameplayStorage.Trophies += 15;
				newTrophies += 15;
			}
			RefreshCounter(winScreen.cupPanel);
			DailyBonus.Reset();
		}
	}

	#region [RATE CHECK STUFF]

	/// <summary>
	/// Only starts the video; the reward itself comes from AddDoubleCups.
	/// </summary>
	public void DoubleCupAds()
	{
		IAdsController adsController = ServiceLocator.Get<IAdsController>();
		if (adsController != null)
			adsController.ShowVideo();
	}

	/// <summary>
	/// Adds newTrophies to Trophies a second time, then doubles the displayed value; e.g.
	/// newTrophies 4 stores 4 more and shows "+8". Whether the lose screen is active decides which
	/// button is hidden, and only a win can raise the rate panel, at 25 trophies or more.
	/// </summary>
	public void AddDoubleCups()
	{
		GameplayStorage.Trophies += newTrophies;
		newTrophies *= 2;
		RefreshCounter(winScreen.cupPanel);
		RefreshCounter(loseScreen.cupPanel);

		if (loseScreen.ownerPanel.activeSelf)
		{
			loseScreen.doubleAwardsButton.SetActive(false);
		}
		else
		{
			winScreen.doubleAwardsButton.SetActive(false);
			//on win - check for rate popup if not rated already
			if (GameplayStorage.Trophies >= 25 && GameplayStorage.Rated == 0)
			{
				ratePanel.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Writes "+N" from newTrophies to both screens' cup texts whatever panel is passed; e.g. 5
	/// gives "+5".
	/// </summary>
	private void RefreshCounter(GameObject panel)
	{
		String output = "+" + newTrophies;
		winScreen.cupText.text = output;
		loseScreen.cupText.text = output;
	}

	#endregion
}
