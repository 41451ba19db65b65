/*
 * Holds the serialized Text and Image references for one player's board entry and exposes each as
 * a read-write property; it runs no logic of its own.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class PlayerBoard : MonoBehaviour
{

    /// <summary>
    /// Declared together, but each is a separate serialized field in the Inspector.
    /// </summary>
    [SerializeField]
    private Text counterLeaderboard, playerName;

    /// <summary>
    /// FormerlySerializedAs keeps references saved under the old name playerCounter when scenes and
    /// prefabs load.
    /// </summary>
    [SerializeField]
    [FormerlySerializedAs("playerCounter")]
    private Text unitCounter;

    [SerializeField]
    private Text towerCounter;

    [SerializeField]
    private Image playerImage, towerImage, playerImageColor, towerImageColor, allianceIcon;

    /// <summary>
    /// Setters change which UI element the board points to, not that element's content.
    /// </summary>
    public Text CounterLeaderboard
    {
        get
        {
            return counterLeaderboard;
        }

        set
        {
            counterLeaderboard = value;
        }
    }

    public Text PlayerName
    {
        get
        {
            return playerName;
        }

        set
        {
            playerName = value;
        }
    }

    public Text UnitCounter
    {
        get
        {
            return unitCounter;
        }

        set
        {
            unitCounter = value;
        }
    }

    public Text TowerCounter
    {
        get
        {
            return towerCounter;
        }

        set
        {
            towerCounter = value;
        }
    }

    public Image PlayerImage
    {
        get
        {
            return playerImage;
        }

        set
        {
            playerImage = value;
        }
    }

    public Image TowerImage
    {
        get
        {
            return towerImage;
        }

        set
        {
            towerImage = value;
        }
    }

    public Image PlayerImageColor
    {
        get
        {
            return playerImageColor;
        }

        set
        {
            playerImageColor = value;
        }
    }

    public Image TowerImageColor
    {
        get
        {
            return towerImageColor;
        }

        set
        {
            towerImageColor = value;
        }
    }

    public Image AllianceIcon
    {
        get
        {
            return allianceIcon;
        }

        set
        {
            allianceIcon = value;
        }
    }
}
