/*
 * Updates the skin page's purchase and battle buttons whenever the ScrollSnapRect page or the
 * content unlock state changes. Page 0 hides every purchase button and shows the battle button.
 * Any other page is cast to a Skin; that skin's controller shows its purchase button and hides the
 * battle button while locked, or shows the battle button once unlocked.
 */
using Telsafen.Kepler.Client.Storage;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollSnapRect))]
public class SkinPanelScrollChangeHandler : MonoBehaviour
{
    [SerializeField]
    private Button battleButton;

    private ScrollSnapRect ssr;

    private SkinController[] skinControllers;

    private void Start()
    {
        // Collected once in Start, so SkinControllers created later are not updated.
        this.skinControllers = UnityEngine.Object.FindObjectsOfType<SkinController>();
        this.ssr = base.GetComponent<ScrollSnapRect>();
        this.ssr.PageChangeEvent.AddListener(this.refresh);
        ContentStorage.UnlockChangedEvent.AddListener(this.refresh);
        this.refresh();
    }

    private void refresh()
    {
        int currentPageIndex = this.ssr.CurrentPageIndex;
        if (currentPageIndex == 0)
        {
            foreach (SkinController skinController in this.skinControllers)
            {
                this.setIAPButtonVisible(skinController, false);
            }

            this.battleButton.gameObject.SetActive(true);
        }
        else
        {
            // The page index maps directly onto the Skin enum, e.g. page 2 selects the Skin whose
            // value is 2.
            Skin skin = (Skin)currentPageIndex;
            foreach (SkinController skinController in this.skinControllers)
            {
                if (!skinController.IsUnlocked && skinController.Skin == skin)
                {
                    this.setIAPButtonVisible(skinController, true);
                    this.battleButton.gameObject.SetActive(false);
                }
                else
                {
                    this.setIAPButtonVisible(skinController, false);
                    if (skinController.Skin == skin)
                    {
                        this.battleButton.gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    private void setIAPButtonVisible(SkinController controller, bool visible)
    {
        CanvasGroup canvasGroup = controller.IapButton.GetComponent<CanvasGroup>();
        // Hidden buttons keep their place in the layout; alpha, interactable and blocksRaycasts
        // together make them invisible and unclickable.
        canvasGroup.alpha = visible ? 1 : 0;
        canvasGroup.interactable = visible;
        canvasGroup.blocksRaycasts = visible;
    }

    private void OnDestroy()
    {
        if (this.ssr != null)
        {
            this.ssr.PageChangeEvent.RemoveListener(this.refresh);
        }

        ContentStorage.UnlockChangedEvent.RemoveListener(this.refresh);
    }

}
