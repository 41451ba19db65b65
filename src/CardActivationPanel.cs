/*
 * Runs the in-match card panel. The local player picks one of their selected cards, waits out its
 * rarity delay, and picks target towers when the card needs them. The activation is then broadcast
 * to all clients over Photon. SelectCard sets the panel state: a countdown that calls SelectCard
 * again once the delay has passed, an activation button, or a hook into TowerClickHandler's tower
 * clicks. Clicked towers build up in a set until the required count is reached. When
 * GameplayCardService raises its activation event, the card's list item slides up, fades out and
 * is removed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.TowarIO.Scripts.Cards;
using Assets.TowarIO.Scripts.Cards.Gameplay;
using Assets.TowarIO.Scripts.Gameplay;
using Telsafen.Kepler.Photon;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;

public class CardActivationPanel : Panel
{
	[SerializeField] protected GameObject towerHighlightEffectPrefab;
	[SerializeField] protected AudioSource audioSource;
	
	[SerializeField] private float consumptionAnimationDuration = 2;
	[SerializeField] private float consumptionAnimationSlideDistance = 50;
	
	[SerializeField] protected CardSelectionList listControl;
	[SerializeField] protected Button cardActivationButton;
	[SerializeField] protected CardSelectionListItemRenderer cardPreview;

	[SerializeField] protected Text timerText;
	[SerializeField] protected Text actionText;
	
	[SerializeField] protected AudioClip genericCardActivatedSoundEffect;

	/// <summary>
	/// Highlight markers for towers chosen so far; they are destroyed in clearSelection.
	/// </summary>
	private List<GameObject> towerHighlightEffects = new List<GameObject>();

	private TowarIOGameManager gameManager;

	private CardService cardService;
	private GameplayCardService gameplayCardService;

	private ICollection<CardAsset> cards;

	/// <summary>
	/// A set, so clicking the same tower twice cannot count as two targets.
	/// </summary>
	private HashSet<Tower> towers = new HashSet<Tower>();

	private TowerClickHandler towerClickHandler;

	private CardAsset currentlySelectedCard;

	private CardBehaviourBase currentlySelectedCardBehaviour;

	private Player localPlayer;
	private Coroutine countdownRoutine;

	/// <summary>
	/// Everything starts hidden, and the list is filled from the card service's SelectedCards as
	/// plain objects.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		cardPreview.gameObject.SetActive(false);
		timerText.gameObject.SetActive(false);
		actionText.gameObject.SetActive(false);

		gameManager = FindObjectOfType<TowarIOGameManager>();
		
		cardService = ServiceLocator.Get<CardService>();
		gameplayCardService = FindObjectOfType<GameplayCardService>();
		// Subscribed here and removed in OnDestroy.
		gameplayCardService.CardActivatedEvent.AddListener(onCardActivated);

		cards = cardService.SelectedCards;

		List<object> data = new List<object>(cards.Count);
		
		foreach (CardAsset card in cards)
		{
			data.Add(card);
		}

		listControl.Data = data;

		towerClickHandler = FindObjectOfType<TowerClickHandler>();

		cardActivationButton.gameObject.SetActive(false);

		localPlayer = Player.GetLocalPlayer();
	}

	private void onCardActivated(CardAsset card)
	{
		playConsumeAnimation(card);
		audioSource.PlayOneShot(genericCardActivatedSoundEffect);
	}

	private void playConsumeAnimation(CardAsset card)
	{
		// The card's list renderer is looked up from the card asset carried by the activation
		// event.
		StartCoroutine(cardConsumptionAnimation(listControl.GetItemRenderer(card) as CardSelectionListItemRenderer));
	}

	private IEnumerator cardConsumptionAnimation(CardSelectionListItemRenderer renderer)
	{
		// Taking the item out of layout stops the list's layout group from pulling it back while
		// it slides.
		renderer.gameObject.AddComponent<LayoutElement>().ignoreLayout = true;
		CanvasGroup canvasGroup = renderer.gameObject.AddComponent<CanvasGroup>();

		Vector3 startPosition = renderer.transform.position;
		Vector3 targetPosition = startPosition;
		targetPosition.y += consumptionAnimationSlideDistance;

		float t = 0;
		// With duration 2 and slide 50, after 1 second the item is 25 units up at alpha 0.5. After
		// 2 seconds the loop ends.
		while (t / consumptionAnimationDuration < 1)
		{
			yield return null;
			t += Time.deltaTime;

			renderer.transform.position = Vector3.Lerp(startPosition, targetPosition, t / consumptionAnimationDuration);
			canvasGroup.alpha = 1 - t / consumptionAnimationDuration;
		}

		// The item is removed only once the animation has finished.
		listControl.RemoveItem(renderer.Card);
	}

	/// <summary>
	/// Called from the activation button, which is only shown for cards that need no tower targets.
	/// </summary>
	public void Activate()
	{
		if (currentlySelectedCard == null)
		{
			return;
		}

		activateCard(currentlySelectedCard);

		cardActivationButton.gameObject.SetActive(false);
	}

	public void SelectCard(CardSelectionListItemRenderer renderer)
	{
		if (Debug.isDebugBuild) Debug.Log(debugName + $"SelectCard({renderer.Card})");

		SelectCard(renderer.Card);
	}

	public void SelectCard(CardAsset card)
	{
		currentlySelectedCard = card;
		
		cardPreview.gameObject.SetActive(true);
		cardPreview.Data = currentlySelectedCard;
		cardPreview.ShowDescription = true;

		// A card is locked until the match has run for its rarity's DelayBeforeAvailable seconds.
		if (gameManager.MatchDuration < currentlySelectedCard.Rarity.DelayBeforeAvailable)
		{
			// Card cannot be activated
			cardPreview.Color = new Color(0.6f, 0.6f, 0.6f);

			showTimer();
		}
		else
		{
			// Card is activatable
			cardPreview.Color = Color.white;

			hideTimer();

			// Check if card is directional (targets a tower or area)
			currentlySelectedCardBehaviour = currentlySelectedCard.Prefab.GetComponent<CardBehaviourBase>();

			string actionTextValue = Localization.GetOrDefault(currentlySelectedCard.ActionKey);

			// Zero required targets means the card activates straight away from the button.
			// Otherwise it waits for tower clicks.
			if (currentlySelectedCardBehaviour.TargetTowersRequired == 0)
			{
				if (Debug.isDebugBuild) Debug.Log(debugName + "No towers required");

				// No targets required, display activation button
				towerClickHandler.DisableDefaultBehaviour = false;

				cardActivationButton.gameObject.SetActive(true);
				cardActivationButton.GetComponentInChildren<Text>().text = actionTextValue;

				actionText.gameObject.SetActive(false);
			}
			else
			{
				if (Debug.isDebugBuild) Debug.Log(debugName + "Listening for tower clicks");

				// Listen for tower clicks
				cardActivationButton.gameObject.SetActive(false);

				towers.Clear();

				// Suppresses the normal tower click action while targets are being chosen. The
				// remove-then-add keeps one listener even when SelectCard runs again, for example
				// from the countdown.
				towerClickHandler.DisableDefaultBehaviour = true;
				towerClickHandler.ClickTowerEvent.RemoveListener(onClickTower);
				towerClickHandler.ClickTowerEvent.AddListener(onClickTower);

				actionText.text = actionTextValue;
				actionText.gameObject.SetActive(true);
			}
		}
	}

	public void DeselectCard(CardSelectionListItemRenderer card)
	{
		// Only the deselection of the card currently selected clears the panel.
		if (currentlySelectedCard == card.Card)
		{
			clearSelection();
		}
	}

	private void clearSelection()
	{
		currentlySelectedCard = null;
		listControl.ClearSelection();
		
		cardPreview.gameObject.SetActive(false);
		timerText.gameObject.SetActive(false);
		cardActivationButton.gameObject.SetActive(false);
		actionText.gameObject.SetActive(false);

		towers.Clear();
		
		towerClickHandler.ClickTowerEvent.RemoveListener(onClickTower);
		towerClickHandler.DisableDefaultBehaviour = false;
		
		// Highlights are removed from the end of the list and destroyed one by one until none are
		// left.
		while (towerHighlightEffects.Count > 0)
		{
			GameObject effect = towerHighlightEffects.Last();
			towerHighlightEffects.RemoveAt(towerHighlightEffects.Count - 1);
			Destroy(effect);
		}

		if (countdownRoutine != null)
		{
			StopCoroutine(countdownRoutine);
		}
	}

	private void showTimer()
	{
		timerText.gameObject.SetActive(true);
		countdownRoutine = StartCoroutine(countdown());
	}

	private IEnumerator countdown()
	{
		// With a delay of 30 and a match duration of 27.4, 2.6 seconds remain and the display
		// shows 3.
		float secondsRemaining = currentlySelectedCard.Rarity.DelayBeforeAvailable - gameManager.MatchDuration;
		while (secondsRemaining > 0)
		{
			// Stops if the selection was cleared while waiting.
			if (currentlySelectedCard == null)
			{
				yield break;
			}
			
			yield return null;

			secondsRemaining = currentlySelectedCard.Rarity.DelayBeforeAvailable - gameManager.MatchDuration;

			timerText.text = Mathf.CeilToInt(secondsRemaining).ToString();
		}
		
		// Once the delay has passed, SelectCard is run again so the card takes the activatable
		// branch.
		SelectCard(currentlySelectedCard);
	}

	private void hideTimer()
	{
		timerText.gameObject.SetActive(false);	
	}

	private void onClickTower(Tower tower)
	{
		if (Debug.isDebugBuild) Debug.Log(debugName + $"onClickTower({tower})");

		if (towers.Contains(tower))
		{
			return;
		}

		CardBehaviourBase.ValidTargetCategory targetCategory = currentlySelectedCardBehaviour.ValidTargets;

		// AllTowers accepts any tower, and MyTowers accepts only towers the local player owns.
		bool valid = targetCategory == CardBehaviourBase.ValidTargetCategory.AllTowers;

		if (localPlayer.Owns(tower) && targetCategory == CardBehaviourBase.ValidTargetCategory.MyTowers)
		{
			valid = true;
		}

		if (targetCategory == CardBehaviourBase.ValidTargetCategory.LikeTowers)
		{
			// LikeTowers accepts any first tower. After that, it accepts only towers with the same
			// OwnerId as the first one chosen.
			if (towers.Count == 0)
			{
				valid = true;
			}
			else if (tower.OwnerId == towers.ElementAt(0).OwnerId)
			{
				valid = true;
			}
		}

		if (valid)
		{
			towers.Add(tower);

			// With two targets required, the first click places a highlight and the second
			// activates the card. The final tower gets no highlight, because clearSelection runs
			// anyway.
			if (towers.Count == currentlySelectedCardBehaviour.TargetTowersRequired)
			{
				// Card activated
				activateCard(currentlySelectedCard);
			}
			else
			{
				// More targets required
				GameObject effect = Instantiate(towerHighlightEffectPrefab, tower.transform.position, towerHighlightEffectPrefab.transform.rotation);
				towerHighlightEffects.Add(effect);
			}
		}
	}

	private void activateCard(CardAsset card)
	{
		if (Debug.isDebugBuild) Debug.Log(debugName + $"activateCard({card})");

		// View IDs are copied before clearSelection, because clearSelection empties the tower set.
		int[] towerViewIds = new int[towers.Count];
		int i = 0;
		foreach (Tower tower in towers)
		{
			towerViewIds[i] = tower.photonView.viewID;
			i++;
		}

		clearSelection();
		
		// Every client receives the card's NameKey and the target view IDs, one per chosen tower.
		gameplayCardService.photonView.RPC("ActivateCard", PhotonTargets.All, card.NameKey, towerViewIds);
	}
	
	private void OnDestroy()
	{
		// Restores default tower clicking in case the panel is destroyed mid-selection.
		if (towerClickHandler != null)
		{
			towerClickHandler.DisableDefaultBehaviour = false;
			towerClickHandler.ClickTowerEvent.RemoveListener(onClickTower);
		}

		if (gameplayCardService != null)
		{
			gameplayCardService.CardActivatedEvent.RemoveListener(onCardActivated);
		}
	}

	/// <summary>
	/// Uses the runtime type name, so subclasses log under their own name.
	/// </summary>
	private string debugName => $"[{GetType().Name}] ";
}
