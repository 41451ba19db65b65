/*
 * Keeps this object alive across scene loads and starts the Amplitude client with logging on.
 */
using UnityEngine;

public class AmplitudeAnalytics : MonoBehaviour
{

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        var amp = Amplitude.Instance;
        amp.logging = true;
        amp.init("YOUR_AMPLITUDE_API_KEY");
    }
}
