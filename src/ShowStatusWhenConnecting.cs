using UnityEngine;

/// <summary>
/// Implements a basic GUI (using OnGUI()) to display the current connection
/// state while connecting to a server.
/// </summary>
public class ShowStatusWhenConnecting : MonoBehaviour
{
    public GUISkin Skin;

    /// <summary>
    /// Draws a centred 400x100 box every frame until the client is in a room. For example, a
    /// 1920x1080 screen puts it at (760, 490).
    /// </summary>
    void OnGUI()
    {
        if (this.Skin != null)
        {
            GUI.skin = this.Skin;
        }

        float height = 100;
        float width = 400;
        GUILayout.BeginArea(new Rect((Screen.width-width)/2f, (Screen.height-height)/2f, width, height), GUI.skin.box);
        // customStyles[0] needs the active skin to define at least one custom style.
        GUILayout.Label("Connecting" + GetConnectingDots(), GUI.skin.customStyles[0]);
        GUILayout.Label("Status: " + PhotonNetwork.connectionStateDetailed);
        GUILayout.EndArea();

        // once the client is in a room, this display is no longer needed
        if (PhotonNetwork.inRoom)
        {
            this.enabled = false;
        }
    }


    /// <summary>
    /// Cycles through 0 to 3 dots, one step every third of a second. For example, at 1.0 s
    /// (1.0*3)%4 = 3 gives three dots, and at 1.5 s 4.5%4 = 0.5 gives none.
    /// </summary>
    private string GetConnectingDots()
    {
        string dots = "";
        int count = Mathf.FloorToInt((Time.timeSinceLevelLoad*3)%4);
        for (int i = 0; i < count; i++)
        {
            dots += " .";
        }

        return dots;
    }
}
