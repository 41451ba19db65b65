/*
 * Keeps a single instance and, when the application quits, clears the data of the listed TMP font
 * assets, setting their atlas size to zero.
 */
using UnityEngine;
using TMPro;

public class TMPAtlasResetter : MonoBehaviour
{
    private static TMPAtlasResetter instance;
    [SerializeField]
    TMP_FontAsset[] fontAssetsToReset = null;

    private void Start()
    {
        // A later copy destroys itself before subscribing, so the quit handler is registered only
        // once.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;

        Application.quitting += Application_quitting;
    }

    private void OnDestroy()
    {
        Application.quitting -= Application_quitting;
    }

    private void Application_quitting()
    {
        foreach (TMP_FontAsset asset in fontAssetsToReset)
        {
            asset.ClearFontAssetData(setAtlasSizeToZero: true);
        }
    }
}
