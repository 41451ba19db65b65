/*
 * Serializable bundle of inspector references for the game-over display: its panels, the cup text
 * and the double awards button.
 */
using Telsafen.Kepler.Client.Storage;
using UnityEngine;

[System.Serializable]
internal class GameOverScreen
{
    public GameObject ownerPanel;
    public GameObject tutorialPanel;
    public GameObject battlePanel;
    public GameObject cupPanel;
    public UnityEngine.UI.Text cupText;
    /// <summary>
    /// Keeps values that were saved under the old field name.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAs("dubleAwardsButton")]
    public GameObject doubleAwardsButton;

    #region Validate

    public void Validate()
    {
        // nothing to validate
    }

    #endregion
}
