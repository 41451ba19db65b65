using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

/// <summary>
/// Optional component to help getting meaningful feedback in case you report a problem.
/// </summary>
public class SupportLogger : MonoBehaviour
{
    public bool LogTrafficStats = true;

    public void Start()
    {
        // The lookup by name keeps a single logger across scene loads.
        if (GameObject.Find("PunSupportLogger") == null)
        {
            GameObject logger = new GameObject("PunSupportLogger");
            DontDestroyOnLoad(logger);
            // LogTrafficStats is copied only when the logger is created. A later SupportLogger's
            // setting is ignored.
            logger.AddComponent<SupportLogging>().LogTrafficStats = this.LogTrafficStats;
        }
    }
}
