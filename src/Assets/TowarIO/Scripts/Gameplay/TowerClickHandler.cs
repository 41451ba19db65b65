/*
 * Turns left-mouse input on towers into click, double-click and long-hold actions for the local,
 * non-enemy player. Update records the tower under the pointer on press, calls onReleaseTower only
 * when release lands on that same tower, and adds up hold time for onLongHoldTower while the
 * button is down. Click events fire before the built-in select, move, upgrade or pop-up behaviour,
 * which DisableDefaultBehaviour can switch off.
 */
using Telsafen.Kepler.Client.Storage;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.TowarIO.Scripts.Gameplay
{
	[RequireComponent(typeof(Player))]
	public class TowerClickHandler : MonoBehaviour
	{
		[SerializeField]
		protected TowerEvent clickTowerEvent = new TowerEvent();
		[SerializeField]
		protected TowerEvent doubleClickTowerEvent = new TowerEvent();

		private Player player;

		private Tower pressedTower;
		private Tower doubleClickTower;
		private float doubleClickTime;
		private float holdingTime;

		private bool disableDefaultBehaviour;

		public TowerEvent ClickTowerEvent { get { return clickTowerEvent; } }
		public TowerEvent DoubleClickTowerEvent { get { return doubleClickTowerEvent; } }

		void Start()
		{
			player = GetComponent<Player>();
			// On an Enemy or a remote player the component removes itself.
			if (GetComponent<Enemy>() != null || !player.IsLocalPlayer)
				Destroy(this);
		}

		private Tower raycastForTower()
		{
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100))
			{
				// A hit is dropped while the pointer is over a UI element, so clicks on UI never
				// reach a tower.
				if (EventSystem.current.IsPointerOverGameObject())
					return null;
				
				return hit.collider.gameObject.GetComponent<Tower>();
			}
			return null;
		}

		// Update is called once per frame
		void Update()
		{
			if (Input.GetMouseButtonDown(0)) //left mouse button down
			{
				pressedTower = raycastForTower();
			}

			if (Input.GetMouseButtonUp(0)) //left mouse button up
			{
				Tower tower = raycastForTower();
				if (tower != null)
				{
					onReleaseTower(tower);
				}
				// Clearing pressedTower here stops the hold check below from running on the
				// release frame.
				pressedTower = null;
				holdingTime = 0.0f;
			}

			if (pressedTower != null)
			{
				holdingTime += Time.deltaTime;

				if (holdingTime >= GameSettings.HoldTowerUpgradeTime)
					onLongHoldTower(pressedTower, holdingTime);
			}
		}

		private void onReleaseTower(Tower tower)
		{
			if (pressedTower && pressedTower == tower) {
				// A double click is a second release on the same tower within 0.25 s. With a first
				// click at 10.0, a second at 10.2 (< 10.25) fires it. The reset makes a third
				// click start a new pair, and doubleClickTime > 0 keeps the initial zero from
				// counting.
				if (Time.time < doubleClickTime + 0.25f && doubleClickTime > 0.0f && doubleClickTower != null && doubleClickTower == tower)
				{
					doubleClickTowerEvent.Invoke(tower);
					if (!disableDefaultBehaviour)
					{
						player.MoveUnitsToTower(tower, 1.0f);
					}
					doubleClickTower = null;
					doubleClickTime = 0.0f;
				}
				else
				{
					doubleClickTower = tower;
					// A listener may change the flag, so it is read before the event.
					bool defaultBehaviour = !disableDefaultBehaviour;
					clickTowerEvent.Invoke(tower);
					doubleClickTime = Time.time;
					
					if (defaultBehaviour)
					{
						if (player.Owns(tower))
						{
							player.ToggleTowerSelection(tower);
						}
						else
						{
							player.MoveUnitsToTower(tower, 1.0f);
						}
					}
				}
			}
		}

		private void onLongHoldTower(Tower tower, float time)
		{
			if (disableDefaultBehaviour) return;

			// This method is reached only after HoldTowerUpgradeTime, so the pop-up branch needs
			// that time too. Clearing pressedTower after upgrading means one press upgrades only
			// once.
			if (time >= GameSettings.HoldTowerUpgradeTime && player.Owns(tower) && tower.CanBeUpgraded)
			{
				
				player.UpgradeTower(tower);
				pressedTower = null;
			}
			else if (time >= GameSettings.HoldTowerShowPopUpTime && tower.HasOwner && !player.Owns(tower))
			{
				if (GameplayStorage.PopUp != null)
				{
					GameplayStorage.PopUp.PopUpTower = tower;
					
					if (tower) return;

					tower.PopUpHide();
				}

				tower.PopUpShow();
			}
		}


		/// <summary>
		/// When true, click events still fire but the built-in select, move, upgrade and pop-up
		/// actions are skipped.
		/// </summary>
		public bool DisableDefaultBehaviour
		{
			get { return disableDefaultBehaviour; }
			set { disableDefaultBehaviour = value; }
		}
	}
}
