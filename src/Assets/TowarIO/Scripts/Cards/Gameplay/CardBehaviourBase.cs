/*
 * Base for every card effect. It gathers target towers through `AddTarget` and then runs through
 * one of two entry points. `Activate` records the player and runs the subclass's gameplay hook.
 * `ActivateVisualEffect` records the player, plays the optional activation sound, then runs the
 * subclass's visual hook. Subclasses state how many targets they need through
 * `TargetTowersRequired`.
 */
namespace Assets.TowarIO.Scripts.Cards.Gameplay
{
    using System;
    using System.Collections.Generic;

    using UnityEngine;

    public abstract class CardBehaviourBase : MonoBehaviour
    {
        #region Nested Types

        public enum ValidTargetCategory
        {
            AllTowers,
            MyTowers,
            LikeTowers,
        }

        #endregion

        #region Fields

        /// <summary>
        /// Filled by `AddTarget` before either entry point is called; subclasses read it inside
        /// their coroutines.
        /// </summary>
        protected List<Tower> targetTowers = new List<Tower>();

        [SerializeField]
        protected AudioSource audioSource;

        [SerializeField, Tooltip("[Optional] A sound effect that will play as soon as the player activates the card")]
        protected AudioClip activationSoundEffect;

        [SerializeField]
        protected ValidTargetCategory validTargets;

        /// <summary>
        /// Assigned by both public entry points before the subclass hook runs, so hooks and their
        /// coroutines can use it.
        /// </summary>
        protected Player activatedBy;

        #endregion

        public abstract int TargetTowersRequired { get; }

        public ValidTargetCategory ValidTargets
        {
            get
            {
                return this.validTargets;
            }
        }

        protected abstract void activate();

        protected abstract void activateVisualEffect();

        #region Methods

        protected virtual void Start()
        {
        }

        public void AddTarget(Tower tower)
        {
            // Adding a tower that is already listed does nothing, so the list holds each tower at
            // most once.
            if (!this.targetTowers.Contains(tower))
            {
                this.targetTowers.Add(tower);
            }
        }

        public void Activate(Player activatedBy)
        {
            // Must be set before `activate()`, since subclasses read the player during activation.
            this.activatedBy = activatedBy;
            this.activate();
        }

        public void ActivateVisualEffect(Player activatedBy)
        {
            this.activatedBy = activatedBy;
            // The sound is skipped when no clip is assigned; when one is, `audioSource` must be
            // set as well.
            if (this.activationSoundEffect != null)
            {
                this.audioSource.PlayOneShot(this.activationSoundEffect);
            }
            this.activateVisualEffect();
        }

        #endregion
    }
}
