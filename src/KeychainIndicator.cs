/*
 * Shows this Image only when the keychain holds a non-empty value under the
 * GameSparksService.DEVICE_ID key. An empty value, or any exception from the read, hides it.
 */
using FSG.iOSKeychain;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class KeychainIndicator : MonoBehaviour
{
    private void OnEnable()
    {
        try
        {
            if (string.IsNullOrEmpty(Keychain.GetValue(GameSparksService.DEVICE_ID))) setVisible(false);
            else setVisible(true);
        }
        catch
        {
            setVisible(false);
        }
    }

    private void setVisible(bool visible)
    {
        GetComponent<Image>().enabled = visible;
    }
}
