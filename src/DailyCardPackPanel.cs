/*
 * A panel that shows a daily reward description. Closing it also asks the panel manager to show
 * the card pack opening panel, before the base close runs.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyCardPackPanel : Panel
{
    [SerializeField]
    protected TMP_Text rewardDescriptionText;

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Passes straight through to the text component. The setter also logs the new text.
    /// </summary>
    public string RewardDescriptionText
    {
        get => this.rewardDescriptionText.text;
        set
        {
            this.rewardDescriptionText.text = value;
            Debug.Log(this.rewardDescriptionText.text);
        }
    }

    public override void Close()
    {
        PanelManager.Instance.ShowOpenCardPacksPanel();
        base.Close();
    }
}
