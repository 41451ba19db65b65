// Stand-in for the Amplitude analytics plug-in: prints the events when logging is on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A single instance is dropped when the engine resets, init ignores its key, and logEvent only
/// prints.
/// </summary>
public class Amplitude
{
    private static Amplitude instance;
    static Amplitude() => Engine.Resetting += () => instance = null;
    public static Amplitude Instance => instance ??= new Amplitude();

    public bool logging;

    public void init(string apiKey) { }

    public void logEvent(string eventType) => logEvent(eventType, null);

    public void logEvent(string eventType, IDictionary<string, object> properties)
    {
        if (logging)
            Debug.Log("[Amplitude] " + eventType + (properties == null ? "" : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value))));
    }
}
