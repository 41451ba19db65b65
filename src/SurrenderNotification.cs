/*
 * Shows a localized surrender message after a player's name, and DestroyPanel removes the
 * GameObject two seconds after it is called.
 */
using Telsafen.Kepler.Client.Storage;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class SurrenderNotification : MonoBehaviour
{
    [SerializeField]
    protected Text text;

    public void ShowSurrenderNotification(string playerName)
    {
        var surrenderMessage = Localization.Get("surrendered");
        text.text = playerName + " " + surrenderMessage;
    }

	public void DestroyPanel()
	{
		Destroy(gameObject, 2.0f);
	}
}
