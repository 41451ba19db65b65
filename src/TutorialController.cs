/*
 * Runs a scripted tutorial match as a state machine in Update. WaitForLoadPlayer waits for the
 * player object. SetPlayer then hides the player UI, gives a placeholder-id player fixed colours,
 * and retags every tower as UnTower except tutorialTower[0]. Each frame, the camera eases toward
 * tutorialCameraPosition[cameraStep], and tutorialStep advances once the player's selections,
 * paths, captures or upgrades meet that step's conditions. NextStepText advances textStep and
 * plays animations, and SwitchTextAnim loads the matching localized text. CompleteTutorial, called
 * directly or through SkipTutorial, restores the tower tags, starts the enemy AI and records the
 * tutorial as played.
 */
using System.Collections;
using System.Collections.Generic;
using Telsafen.Kepler.Client.Storage;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour
{
	/// <summary>
	/// Names of spawned clones, looked up with GameObject.Find.
	/// </summary>
	private const string PlayerName = "Player(Clone)";
	private const string PopUpName = "PopUp(Clone)";
	private const float connectTimeLimit = 7f;

	[SerializeField]
	private UnityEvent skipTutorialEvent = new UnityEvent();

	[SerializeField]
	private UnityEvent completeTutorialEvent = new UnityEvent();

	[SerializeField]
	private int tutorialStep;

	[SerializeField]
	private Text tutorialPanel;

	[SerializeField]
	private Image tutorialPanelBack;

	/// <summary>
	/// Indexed by cameraStep, which rises to 5 by the end: one step each in steps 1, 3 and 7, and
	/// two in step 5. The array therefore needs at least 6 entries.
	/// </summary>
	[SerializeField]
	private Vector3[] tutorialCameraPosition;

	[SerializeField]
	private GameObject longHoldAnimationPrefab;

	[SerializeField]
	private GameObject battlePlayerPanel;

	[SerializeField]
	private Animator anim;

	[SerializeField]
	private Animator head;

	private int cameraStep;

	/// <summary>
	/// Index of the current text. Each NextStepText call is guarded by a check on this value, so a
	/// text advances only once even though Update runs every frame.
	/// </summary>
	[SerializeField]
	private int textStep;

	/// <summary>
	/// Sub-state of step 5: false while waiting for two towers to be selected, true while waiting
	/// for the path to the third tower.
	/// </summary>
	private bool nextStep;

	private Player playerObject;
	/// <summary>
	/// Indices 0 to 3 are used; they are opened one at a time by retagging them Tower.
	/// </summary>
	[SerializeField]
	private GameObject[] tutorialTower;

	private GameObject longHoldAnimation;

	/// <summary>
	/// Seconds during which step logic is paused; the camera keeps moving in the meantime.
	/// </summary>
	private float delay;

	private void Start()
	{
		GameplayStorage.trophiesEnabledThisGame = false;
		this.StartCoroutine(this.WaitForLoadPlayer());
	}

	/// <summary>
	/// Find player and select color for tutorial
	/// </summary>
	private IEnumerator WaitForLoadPlayer()
	{
		// Polls each frame until the player clone exists, then configures the tutorial.
		yield return new WaitUntil(() => GameObject.Find(PlayerName) != null);
		this.SetPlayer();
	}

	private void SetPlayer()
	{
		this.battlePlayerPanel = GameObject.Find("PlayerUI");
		this.battlePlayerPanel.SetActive(false);

		this.playerObject = GameObject.Find(PlayerName).GetComponent<Player>();

        // A PhotonUserID that is empty, "0" or "1" gets a temporary id, and colour index 0 goes to
        // the player and index 1 to the enemy.
        if ( string.IsNullOrEmpty(this.playerObject.PhotonUserID) || this.playerObject.PhotonUserID == "0" || this.playerObject.PhotonUserID == "1" )
        {
            this.playerObject.AssignTemporaryPhotonUserID();

            var enemy = GameObject.FindObjectOfType<Enemy>().GetComponent<Player>();

            Color enemyColor = PlayerColorMapping.GetColorByIndex(1);
            PlayerColorMapping.OverrideColor(enemy, enemyColor);
            enemy.playerColor = enemyColor;

            Color playerColor = PlayerColorMapping.GetColorByIndex(0);
            PlayerColorMapping.OverrideColor(this.playerObject, playerColor);
            this.playerObject.playerColor = playerColor;
            // Waits until the end of the frame, then refreshes every tower model so they show the
            // overridden colours.
            StartCoroutine( refreshPlayerTowerColor() );
        }

		Camera.main.GetComponent<CameraController>().isTutorial = true;

		this.tutorialStep = 1;
		this.cameraStep = 0;
		this.SwitchTextAnim();

		// Retags every tower as UnTower, then gives only tutorialTower[0] back the Tower tag and
		// assigns it to the player.
		foreach (GameObject tower in GameObject.FindGameObjectsWithTag("Tower"))
		{
			tower.tag = "UnTower";
		}

		this.tutorialTower[0].tag = "Tower";
		this.tutorialTower[0].GetComponent<Tower>().OwnerId = this.playerObject.PhotonUserID;
	}

	private IEnumerator refreshPlayerTowerColor()
	{
		yield return new WaitForEndOfFrame();

		foreach (Tower t in FindObjectsOfType<Tower>())
		{
			t.towerModel.RefreshColor();
		}
	}


	private void Update()
	{
		if (Camera.main == null)
		{
			return;
		}

		if (this.playerObject == null)
		{
			return;
		}

		CameraController cameraController = Camera.main.GetComponent<CameraController>();

		if (cameraController == null)
		{
			return;
		}

		// Lerp with Time.deltaTime covers a fraction of the remaining distance each frame, so the
		// camera eases in and slows as it nears the target.
		if (GameObject.Find("Camera") && cameraController.isTutorial &&
		    Camera.main.transform.localPosition != this.tutorialCameraPosition[this.cameraStep])
		{
			Camera.main.transform.localPosition = Vector3.Lerp(Camera.main.transform.localPosition, this.tutorialCameraPosition[this.cameraStep], Time.deltaTime);
		}

		if (this.delay > 0)
		{
			this.delay -= Time.deltaTime;
			return;
		}

		switch (this.tutorialStep)
		{
			// Idle state, used after step 8 has run.
			case 0:

				break;

			case 1:
				// Step 1: once one tower is selected, tower 1 is opened and the camera moves on.
				if (this.playerObject.SelectedTowerCount == 1)
				{
					this.tutorialTower[1].tag = "Tower";
					if (this.textStep == 0)
					{
						this.NextStepText();
					}

					this.tutorialStep++;
                    Amplitude.Instance.logEvent("TUTORIAL_STEP_"+this.tutorialStep.ToString());
					this.cameraStep++;
				}

				break;
			case 2:
				if (this.playerObject.pathList.Count != 0 && this.textStep == 1)
				{
					this.NextStepText();
				}

				// Once tower 1 is captured: with fewer than 10 units, text 2 advances to 3, the
				// logic pauses 2.5 seconds, all units are removed and the tower is set to 5 units.
				// With 10 or more, text advances twice, from 2 to 4.
				if (this.playerObject.TowerCount == 2)
				{
					Tower targetTower = this.tutorialTower[1].GetComponent<Tower>();
					if (targetTower.UnitCount < 10)
					{
						if (this.textStep == 2)
						{
							this.NextStepText();

							this.delay = 2.5f;

							foreach (Unit unit in FindObjectsOfType<Unit>())
							{
								Destroy(unit.gameObject);
							}

							targetTower.UnitCount = 5;
							targetTower.FightParticleShow(false);
						}
					}
					else
					{
						if (this.textStep == 2)
						{
							// Skip 'no {#spell} here?' step
							this.NextStepText();
							this.NextStepText();
						}
					}

					this.tutorialStep++;
                    Amplitude.Instance.logEvent("TUTORIAL_STEP_"+this.tutorialStep.ToString());

					// Closes tower 0 so step 3 deals only with tower 1.
					this.tutorialTower[0].tag = "UnTower";
				}

				break;

			case 3:
				// Step 3: at 10 or more units and level 0, shows the long-hold hint. Once the
				// level is above 0, removes the hint, reopens tower 0 and moves on.
				if (this.playerObject.TowerCount == 2 && this.tutorialTower[1].GetComponent<Tower>().UnitCount >= 10 &&
				    this.tutorialTower[1].GetComponent<Tower>().TowerLevel == 0)
				{
					if (this.textStep == 3)
					{
						this.NextStepText();
						this.longHoldAnimation = Instantiate(this.longHoldAnimationPrefab);
					}
				}
				else if (this.playerObject.TowerCount == 2 && this.tutorialTower[1].GetComponent<Tower>().TowerLevel != 0)
				{
					if (this.textStep == 4)
					{
						this.NextStepText();
					}

					// Clears the path so that step 4's path check starts from an empty list.
					this.playerObject.pathList.Clear();

					this.tutorialTower[0].tag = "Tower";

					this.tutorialStep++;
                    Amplitude.Instance.logEvent("TUTORIAL_STEP_"+this.tutorialStep.ToString());
					this.cameraStep++;
					if (this.longHoldAnimation != null)
					{
						Destroy(this.longHoldAnimation.gameObject);
					}
				}

				break;

			case 4:
				if (this.playerObject.SelectedTowerCount == 1)
				{
					if (this.textStep == 5)
					{
						this.NextStepText();
					}
				}

				// Step 4 advances when the last path point sits exactly on tower 1 or tower 0.
				if (this.playerObject.pathList.Count != 0 && ((this.playerObject.pathList[this.playerObject.pathList.Count - 1] == this.tutorialTower[1].transform.localPosition)
				                                              || (this.playerObject.pathList[this.playerObject.pathList.Count - 1] == this.tutorialTower[0].transform.localPosition)))
				{
					if (this.textStep == 6)
					{
						this.NextStepText();
					}

					this.nextStep = false;
					this.tutorialStep++;
                    Amplitude.Instance.logEvent("TUTORIAL_STEP_"+this.tutorialStep.ToString());
				}

				break;

			case 5:
				// Step 5, first phase: selecting two towers opens tower 2 and clears the path.
				// Second phase: a path drawn while owning three towers opens tower 3.
				if (!this.nextStep && this.playerObject.SelectedTowerCount == 2)
				{
					if (this.textStep == 7)
					{
						this.NextStepText();
					}

					this.playerObject.pathList.Clear();
					this.nextStep = true;
					this.cameraStep++;
					this.tutorialTower[2].tag = "Tower";
				}

				if (this.nextStep && this.playerObject.pathList.Count != 0 && this.playerObject.TowerCount == 3)
				{
					if (this.textStep == 8)
					{
						this.NextStepText();
					}

					this.nextStep = false;
					this.tutorialStep++;
                    Amplitude.Instance.logEvent("TUTORIAL_STEP_"+this.tutorialStep.ToString());
					this.cameraStep++;
					this.tutorialTower[3].tag = "Tower";
				}

				break;

			case 6:
				// Steps 6 and 7 wait for the PopUp clone to appear and then to close.
				if (GameObject.Find(PopUpName))
				{
					if (this.textStep == 9)
					{
						this.NextStepText();
					}

					this.tutorialStep++;
                    Amplitude.Instance.logEvent("TUTORIAL_STEP_"+this.tutorialStep.ToString());
				}

				break;

			case 7:
				if (!GameObject.Find(PopUpName))
				{
					this.cameraStep++;
					if (this.textStep == 10)
					{
						this.NextStepText();
					}
					this.tutorialStep++;
                    Amplitude.Instance.logEvent("TUTORIAL_STEP_"+this.tutorialStep.ToString());
				}

				break;

			case 8:
				// Runs once and then returns to step 0, so HideText is not restarted every frame.
				this.StartCoroutine(this.HideText());
				this.tutorialStep = 0;
				break;
		}
	}

	IEnumerator HideText()
	{
		// Closes every tower at the end, and hides the panel 3 seconds later.
		foreach (GameObject tower in GameObject.FindGameObjectsWithTag("Tower"))
		{
			tower.tag = "UnTower";
		}

		yield return new WaitForSeconds(3f);
		this.anim.SetTrigger("Hide");
	}

	public void SwitchTextAnim()
	{
		// Text key comes from textStep, for example tutorial-4. NextStepText only fires
		// animations, so the text changes only when this method runs.
		this.tutorialPanel.text = Localization.Get("tutorial-" + this.textStep);
	}

	public void HideTextAnim()
	{
		// Swaps the tutorial panel out and shows the battle player UI again.
		this.tutorialPanelBack.gameObject.SetActive(false);
		this.tutorialPanel.gameObject.SetActive(false);
		this.battlePlayerPanel.SetActive(true);
		FindObjectOfType<Ui>().TutorialUi(true);
	}

	public void CompleteTutorial(bool skip)
	{
		// A skip leaves out the completion analytics and completeTutorialEvent. Both paths mark
		// the tutorial as played.
		if (!skip)
		{
			Amplitude.Instance.logEvent("TUTORIAL_COMPLETE");

			this.completeTutorialEvent.Invoke();
		}

		GameplayStorage.HasPlayedTutorial = true;
		Camera.main.GetComponent<CameraController>().isTutorial = false;

		foreach (Player player in Player.GetAll())
		{
			if (player.GetComponent<Enemy>())
			{
				// First AiMovement call after 5 seconds, then one every 10 seconds.
				player.GetComponent<Enemy>().InvokeRepeating("AiMovement", 5, 10);
			}
		}

		// Gives every tower closed during the tutorial its Tower tag back.
		foreach (GameObject tower in GameObject.FindGameObjectsWithTag("UnTower"))
		{
			tower.tag = "Tower";
		}

		foreach (Tower targetTower in FindObjectsOfType<Tower>())
		{
			targetTower.SwitchTowerModel();
		}

		FindObjectOfType<Ui>().TutorialUi(false);
	}

	public void NextStepText()
	{
		this.textStep++;
		this.anim.SetTrigger("Switch");
		this.head.SetTrigger("Speak");
	}

	public void SkipTutorial()
	{
		this.StartCoroutine(this.skipTutorial());
	}

	private IEnumerator skipTutorial()
	{
        // Completes the tutorial as skipped and fires skipTutorialEvent, then waits two frames
        // before leaving the game through Ui, if a Ui exists.
        Amplitude.Instance.logEvent("TUTORIAL_SKIP");
        this.CompleteTutorial(true);

		this.skipTutorialEvent.Invoke();

        yield return null;
        yield return null;

		Ui ui = FindObjectOfType<Ui>();
		if (ui != null)
		{
            ui.LeaveGame();
        }
    }
}
