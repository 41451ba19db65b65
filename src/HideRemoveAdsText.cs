/*
 * Deactivates its GameObject on enable when interstitial ads are disabled or Photon runs in
 * offline mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideRemoveAdsText : MonoBehaviour
{
    void OnEnable()
    {
        if (Telsafen.Kepler.Client.Storage.ContentStorage.DisableInterstitialAds || PhotonNetwork.offlineMode)
        {
            gameObject.SetActive(false);
        }
    }
}
