/*
 * Builds the cards help text at startup from four localized title and body pairs, numbered 1 to 4
 * in the keys. Each pair is wrapped in TextMeshPro rich-text font and color tags.
 */
using TMPro;
using UnityEngine;

public class CardsHelpPanel : Panel
{
    [SerializeField]
    protected TMP_Text text;

    protected override void Start()
    {
        this.text.text = string.Empty;

        for (int i = 1; i <= 4; i++)
        {
            string title = Localization.Get("cards-help-sec" + i + "-title");
            string body = Localization.Get("cards-help-sec" + i + "-body");
            this.text.text += "<font=\"TroikaUI SDF\" material=\"TroikaUI YellowSubtitle SDF\">" + title + "</font >\n";
            this.text.text += "<font=\"TroikaUI SDF\" material=\"TroikaUI NoEffects SDF\"><color=#821720>" + body + "</color></font>\n\n";
        }
    }
}
