using System.Collections.Generic;
using Telsafen.Kepler.Client.Paths;
using Telsafen.Kepler.Client.Storage;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A bot, beside its Player: each turn its towers upgrade or attack the nearest tower they can reach.
/// In the tutorial it waits until TutorialController starts its turns.
/// </summary>
public class Enemy : MonoBehaviour
{
    private const float TurnPeriod = 5f;

    private Player player;

    private void Awake()
    {
        player = GetComponent<Player>();
    }

    private void Start()
    {
        if (SceneManager.GetActiveScene().name != LevelsNames.TutorialSceneName)
            InvokeRepeating("AiMovement", Random.Range(3f, 6f), TurnPeriod);
    }

    /// <summary>One turn: upgrade full towers now and then, otherwise attack where this tower is stronger or full.</summary>
    public void AiMovement()
    {
        if (!player.photonView.isMine || player.Surrendered) return;

        List<Tower> towers = player.Towers;
        if (towers.Count == 0) return;

        List<Tower> allTowers = GameplayStorage.Towers.FindAll(tower => tower != null);

        foreach (Tower tower in towers)
        {
            if (tower.CanBeUpgraded && Random.value < 0.5f)
            {
                player.UpgradeTower(tower);
                continue;
            }
            if (tower.UnitCount < 2) continue;

            Tower target = Pathfinder.FindTower(Mathf.RoundToInt(tower.transform.position.x),
                Mathf.RoundToInt(tower.transform.position.z), player, allTowers);
            if (target == null) continue;

            bool full = tower.MaxUnits > 0 && tower.UnitCount >= tower.MaxUnits;
            if (full || tower.UnitCount > target.UnitCount)
            {
                player.ToggleTowerSelection(tower);
                player.MoveUnitsToTower(target, 1f);
            }
        }
    }

    /// <summary>Accepts a request when neither side has a friend and more than two players still hold towers.</summary>
    public void AnswerAlliance(string sourceUserId)
    {
        Player source = Player.GetPlayer(sourceUserId);
        int playersWithTowers = 0;
        foreach (Player p in Player.GetAll())
        {
            if (p.Towers.Count > 0) playersWithTowers++;
        }

        bool accept = source != null && playersWithTowers > 2 &&
            string.IsNullOrEmpty(player.FriendPhotonUserID) && string.IsNullOrEmpty(source.FriendPhotonUserID);
        player.photonView.RPC("UpdateAlliance", PhotonTargets.All, player.PhotonUserID, sourceUserId, accept);
    }
}
