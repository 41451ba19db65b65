/*
 * Shows whether one skin is unlocked by switching the lock and unlock objects and hiding the
 * purchase button. It reads the state from ContentStorage at Start and again on each
 * UnlockChangedEvent. It subscribes in Start and unsubscribes in OnDestroy, so a destroyed object
 * stops receiving refreshes.
 */
using System.Collections;
using Telsafen.Kepler.Client.Storage;
using UnityEngine;
using UnityEngine.UI;

public class SkinController : MonoBehaviour
{
    [SerializeField]
    private GameObject lockObject;

    [SerializeField]
    private GameObject unlockObject;

    [SerializeField]
    private Button iapButton;

    public Button IapButton => iapButton;

    [SerializeField]
    private Skin skin;

    public bool IsUnlocked => isUnlocked;
    private bool isUnlocked;

    public Skin Skin => skin;
    
    private void Start()
    {
        ContentStorage.UnlockChangedEvent.AddListener(Refresh);
        Refresh();
    }

    public void Refresh()
    {
        if (ContentStorage.IsSkinUnlocked(skin))
        {
            unlockObject.SetActive(true);
            lockObject.SetActive(false);

            // The button is hidden by a coroutine after a 0.1 second wait rather than at once. A
            // later refresh to locked does not show it again.
            StartCoroutine(hideIAPButton());
            isUnlocked = true;
            return;
        }
        unlockObject.SetActive(false);
        lockObject.SetActive(true);
        isUnlocked = false;
    }

    IEnumerator hideIAPButton()
    {
        yield return new WaitForSeconds(0.1f);
        iapButton.gameObject.SetActive(false);
    }
    IEnumerator showIAPButton()
    {
        yield return new WaitForSeconds(0.1f);
        iapButton.gameObject.SetActive(true);
    }

    void OnDestroy()
    {
        ContentStorage.UnlockChangedEvent.RemoveListener(Refresh);
    }
}
