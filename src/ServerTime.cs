using System;
using UnityEngine;

/// <summary>
/// Simple Component to show the current PhotonNetwork time offset on screen.
/// </summary>
public class ServerTime : MonoBehaviour
{
    /// <summary>
    /// Draws a 200-pixel-wide area centred at the top of the screen.
    /// </summary>
    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(Screen.width / 2 - 100, 0, 200, 30));
        // Server timestamp minus the local tick count, both in milliseconds.
        GUILayout.Label(string.Format("Time Offset: {0}", PhotonNetwork.ServerTimestamp - Environment.TickCount));
        // Asks Photon for a fresh server timestamp, so the offset updates.
        if (GUILayout.Button("fetch"))
        {
            PhotonNetwork.FetchServerTimestamp();
        }
        GUILayout.EndArea();
    }
}
