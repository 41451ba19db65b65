/*
 * Shows one level entry as reached or locked when it starts, by comparing the parent controller's
 * player level with this item's id, then tinting the background and switching between the locked
 * and unlocked objects.
 */
using Telsafen.Kepler.Client.Storage;
using UnityEngine;
using UnityEngine.UI;

public class LevelItem : MonoBehaviour
{
    [SerializeField]
    PlayerLevelController parentObject;

    [SerializeField]
    int itemId;

    [SerializeField]
    Color[] completeColor;

    [SerializeField]
    private Image levelBackIcon;

    [SerializeField]
    private GameObject lockedItem;

    [SerializeField]
    private GameObject unlockedItem;

    [SerializeField]
    private Text trophiesRequired;

    private void Start()
    {
        // A level equal to itemId counts as reached. completeColor needs at least two entries:
        // index 1 is used for reached entries and index 0 for locked ones.
        if (parentObject.PlayerLevel >= itemId)
        {
            levelBackIcon.color = completeColor[1];
            lockedItem.SetActive(false);
            unlockedItem.SetActive(true);
            return;
        }
        else
        {
            levelBackIcon.color = completeColor[0];
            lockedItem.SetActive(true);
            unlockedItem.SetActive(false);
        }
        // Only locked entries get here, because the reached branch returns first, so only they
        // show the minimum trophies.
        if (trophiesRequired != null) trophiesRequired.text = GameSettings.GetMinTrophiesForLevel(itemId).ToString();
    }
}
