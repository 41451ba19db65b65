/*
 * Handles playing a card over Photon. A client calls `ActivateCard`, and only the master resolves
 * the sender to a Player, builds the effect via `getCardEffect` and runs its gameplay `Activate`.
 * The master then sends `ConfirmCardSpent` to the sender and `ShowCardEffect` to all clients.
 * `ConfirmCardSpent` spends one copy from the local inventory unless the rarity is infinite, drops
 * the card from the selection and raises `cardActivatedEvent`. `ShowCardEffect` builds a fresh
 * effect object on each client and runs only its visual.
 */
namespace Assets.TowarIO.Scripts.Cards.Gameplay
{
    using System;

    using TowarIO.Cards;
    using UnityEngine;

    public class GameplayCardService : Photon.PunBehaviour
    {
        #region Fields

        /// <summary>
        /// Both services are looked up in `Awake`, so the RPC handlers rely on `Awake` having run
        /// first.
        /// </summary>
        private CardService cardService;

        private ICardInventory inventory;

        /// <summary>
        /// Raised with the CardAsset each time this client's card spend is confirmed.
        /// </summary>
        [SerializeField]
        private CardAssetEvent cardActivatedEvent = new CardAssetEvent();

        #endregion

        #region Properties

        public CardAssetEvent CardActivatedEvent
        {
            get
            {
                return this.cardActivatedEvent;
            }
        }

        #endregion

        #region Monobehaviour Functions

        private void Awake()
        {
            this.cardService = ServiceLocator.Get<CardService>();
            this.inventory = ServiceLocator.Get<ICardInventory>();
        }

        #endregion

        #region RPC Methods

        /// <summary>Called when *any* client activates a card. This RPC executes *only* on the master client/host.</summary>
        [PunRPC]
        public void ActivateCard(string cardNameKey, int[] targetTowers, PhotonMessageInfo info)
        {
            // Non-master clients ignore the call, so the gameplay effect is applied once, on the
            // host.
            if (!PhotonNetwork.isMasterClient)
            {
                return;
            }

            var player = Player.GetPlayer(info.sender.UserId);
            if (player == null)
            {
                UnityEngine.Debug.LogWarning("Tried to ActivateCard, but couldn't find player " + info.sender.UserId);
                return;
            }

            // Null when the card is unknown, the prefab has no `CardBehaviourBase`, the target
            // count is wrong, or a target id does not resolve to a Tower. In those cases nothing
            // is sent back and the card is not spent.
            var cardEffect = this.getCardEffect(cardNameKey, targetTowers);
            if (cardEffect == null)
            {
                return;
            }

            // Only exceptions thrown synchronously inside `Activate` are caught here; a failure
            // stops both follow-up RPCs.
            try
            {
                cardEffect.Activate(player);
            }
            catch (Exception exception)
            {
                UnityEngine.Debug.LogWarning("Failed to activate " + cardEffect + ": " + exception.Message);
                return;
            }

            // tell the sender client that their card was successfully activated
            photonView.RPC("ConfirmCardSpent", info.sender, cardNameKey);

            // tell all clients to show the card effect (does not need send success message back to host)
            photonView.RPC("ShowCardEffect", PhotonTargets.All, player.PhotonUserID, cardNameKey, targetTowers);
        }

        /// <summary>Called *only* on the game-activating client. Confirms with that client that the did activate their card. 
        ///          This RPC executes *only* on the game-activating client.
        ///          </summary>
        [PunRPC]
        public void ConfirmCardSpent(string cardNameKey, PhotonMessageInfo info)
        {
            // Accepts only messages from the master client, so another client cannot make this one
            // spend a card.
            if (!info.sender.IsMasterClient)
            {
                return;
            }

            var cardAsset = this.cardService.GetCard(cardNameKey);
            if (cardAsset == null)
            {
                return;
            }

            // Cards of an infinite rarity are never deducted from the inventory.
            if (!cardAsset.Rarity.Infinite)
            {
                // With zero copies owned, an error is logged, but the card is still removed from
                // the selection and the event still fires.
                if (this.inventory.GetNumberOwned(cardAsset) > 0)
                {
                    this.inventory.SpendCard(cardAsset, 1);
                }
                else
                {
                    Debug.LogError("Player somehow activated " + cardAsset + " without having it in his or her inventory");
                }
            }

            // Runs for every confirmed card, whether or not a copy was deducted.
            this.cardService.SelectedCards.Remove(cardAsset);
            this.cardActivatedEvent.Invoke(cardAsset);
        }

        /// <summary>Called on all clients. Displays the visual effect of the activated card .</summary>
        [PunRPC]
        public void ShowCardEffect(string activatorID, string cardNameKey, int[] targetTowers, PhotonMessageInfo info)
        {
            // Same master-only gate as `ConfirmCardSpent`.
            if (!info.sender.IsMasterClient)
            {
                return;
            }

            // Builds a separate effect instance from the one the host used in `ActivateCard`;
            // `PhotonTargets.All` includes the host, so it gets this visual instance as well.
            var cardEffect = this.getCardEffect(cardNameKey, targetTowers);
            if (cardEffect == null)
            {
                return;
            }

            var activatedBy = Player.GetPlayer(activatorID);
            if (activatedBy == null)
            {
                UnityEngine.Debug.LogWarning("Tried to ShowCardEffect, but couldn't find player " + activatorID);
                return;
            }

            cardEffect.ActivateVisualEffect(activatedBy);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Instantiates the card's prefab and fills its targets from Photon view ids. Each failed
        /// check destroys the new object before returning null. For example, a one-target card sent
        /// an empty array fails the count check, since 0 differs from 1.
        /// </summary>
        private CardBehaviourBase getCardEffect(string cardNameKey, int[] targetTowers)
        {
            if (targetTowers == null)
            {
                // A null array counts as no targets, so zero-target cards pass the count check.
                targetTowers = new int[0];
            }

            var cardAsset = this.cardService.GetCard(cardNameKey);
            if (cardAsset == null)
            {
                return null;
            }

            var effectObject = GameObject.Instantiate(cardAsset.Prefab);
            var cardBehaviour = effectObject.GetComponent<CardBehaviourBase>();

            if (cardBehaviour == null)
            {
                GameObject.Destroy(effectObject);
                return null;
            }

            if (cardBehaviour.TargetTowersRequired != targetTowers.Length)
            {
                GameObject.Destroy(effectObject);
                return null;
            }

            foreach (int target in targetTowers)
            {
                // Each entry is a `PhotonView` id, and the view must carry a `Tower` component.
                var towerView = PhotonView.Find(target);
                if (towerView == null)
                {
                    GameObject.Destroy(effectObject);
                    return null;
                }

                var towerComponent = towerView.GetComponent<Tower>();
                if (towerComponent == null)
                {
                    GameObject.Destroy(effectObject);
                    return null;
                }

                cardBehaviour.AddTarget(towerComponent);
            }

            return cardBehaviour;
        }

        #endregion
    }
}
