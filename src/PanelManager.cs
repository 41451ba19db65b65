/*
 * Keeps one panel manager alive across scene loads and opens card-related panels from serialized
 * prefabs through the base class's getPanel. A second instance destroys itself in Start. The daily
 * card pack panel is shown only in the scene named Launcher; from any other scene the request
 * waits for Launcher to become active, then retries after a short delay.
 */
using Assets.TowarIO.Scripts.Cards;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[DisallowMultipleComponent]
public class PanelManager : PanelManagerBase
{
    /// <summary>
    /// Set by the first instance to run Start, so Instance is null before that.
    /// </summary>
    private static PanelManager instance;

    public static PanelManager Instance
    {
        get
        {
            return PanelManager.instance;
        }
    }

    [SerializeField]
    private CardActivationPanel cardActivationPanelPrefab;

    [SerializeField]
    private CardInfoPanel cardInfoPanelPrefab;

    [SerializeField]
    private CardManagementPanel cardManagementPanelPrefab;

    [SerializeField]
    private CardSelectionPanel cardSelectionPanelPrefab;

    [SerializeField]
    private OpenCardPacksPanel openCardPacksPanelPrefab;

    [SerializeField]
    private ReviewOpenedCardPackPanel reviewOpenedCardPackPanelPrefab;

    [SerializeField]
    private DailyCardPackPanel dailyCardPackPanelPrefab;

    [SerializeField]
    private BuyCardPacksPanel buyCardPacksPanelPrefab;

    [SerializeField]
    private CardsHelpPanel cardsHelpPanelPrefab;

    protected override void Start()
    {
        base.Start();
        // base.Start runs first, even on a duplicate that is about to be destroyed.
        if (PanelManager.instance != null)
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }
        else
        {
            PanelManager.instance = this;
            UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
        }
    }

    public CardActivationPanel ShowCardActivationPanel()
    {
        return this.getPanel<CardActivationPanel>(this.cardActivationPanelPrefab);
    }

    public CardInfoPanel ShowCardInfoPanel()
    {
        return this.getPanel<CardInfoPanel>(this.cardInfoPanelPrefab);
    }

    public CardManagementPanel ShowCardManagementPanel()
    {
        return this.getPanel<CardManagementPanel>(this.cardManagementPanelPrefab);
    }

    public CardSelectionPanel ShowCardSelectionPanel()
    {
        return this.getPanel<CardSelectionPanel>(this.cardSelectionPanelPrefab);
    }

    public OpenCardPacksPanel ShowOpenCardPacksPanel()
    {
        return this.getPanel<OpenCardPacksPanel>(this.openCardPacksPanelPrefab);
    }

    public ReviewOpenedCardPackPanel ShowReviewOpenedCardPackPanel()
    {
        return this.getPanel<ReviewOpenedCardPackPanel>(this.reviewOpenedCardPackPanelPrefab);
    }

    /// <summary>
    /// Same as the parameterless overload, but hands the cards to the panel and returns nothing.
    /// </summary>
    public void ShowReviewOpenedCardPackPanel(ICollection<CardAsset> cards)
    {
        ReviewOpenedCardPackPanel panel = this.getPanel<ReviewOpenedCardPackPanel>(this.reviewOpenedCardPackPanelPrefab);
        panel.SetCards(cards);
    }

    public void ShowDailyCardPackPanel(string message)
    {
        if (SceneManager.GetActiveScene().name == "Launcher")
        {
            DailyCardPackPanel panel = this.getPanel<DailyCardPackPanel>(this.dailyCardPackPanelPrefab);
            panel.RewardDescriptionText = message;
        }
        else
        {
            // Declared before assignment so the lambda can unsubscribe itself; it ignores switches
            // to other scenes and detaches on the first switch to Launcher.
            UnityEngine.Events.UnityAction<Scene, Scene> handler = null;
            handler = (previousScene, currentScene) => {
                if(currentScene.name == "Launcher")
                {
                    SceneManager.activeSceneChanged -= handler;
                    // The coroutine runs on this persistent object; after 0.25 s the retry takes
                    // the Launcher branch if Launcher is still active, otherwise it waits again.
                    StartCoroutine(showDailyCardPackPanelWithDelay(message));
                }
            };
            SceneManager.activeSceneChanged += handler;
        }
    }

    private IEnumerator showDailyCardPackPanelWithDelay(string message)
    {
        yield return new WaitForSeconds(0.25f);
        this.ShowDailyCardPackPanel(message);
    }

    public BuyCardPacksPanel ShowBuyCardPacksPanel()
    {
        return this.getPanel<BuyCardPacksPanel>(this.buyCardPacksPanelPrefab);
    }

    public CardsHelpPanel ShowCardsHelpPanel()
    {
        return this.getPanel<CardsHelpPanel>(this.cardsHelpPanelPrefab);
    }
}
