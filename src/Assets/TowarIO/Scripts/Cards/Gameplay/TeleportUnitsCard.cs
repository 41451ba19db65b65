/*
 * Moves a tower's whole unit count onto a second tower of the same owner, timed to match a portal
 * animation. Activation and the visual path each validate ownership, then run their own coroutine;
 * both wait the warmup, then two portal durations, and destroy the card object at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.TowarIO.Scripts.Cards.Gameplay
{
	/// <summary>
	/// Moves all units from the first target tower to the second
	/// </summary>
	public class TeleportUnitsCard : CardBehaviourBase
	{
		[Range(0, 4)]
		[SerializeField]
		protected float portalAnimationDuration = 2;
		[SerializeField]
		protected GameObject portalInEffectPrefab;
		[SerializeField]
		protected AudioClip portalInSoundEffect;
		[SerializeField]
		protected GameObject portalOutEffectPrefab;
		[SerializeField]
		protected AudioClip portalOutSoundEffect;
		[Range(0, 2)]
		[SerializeField]
		protected float warmupDuration;

		public override int TargetTowersRequired
		{
			get
			{
				return 2;
			}
		}

		/// <summary>
		/// Throws before any coroutine starts, so towers with different owners are left untouched.
		/// </summary>
		private void validate()
		{
			if (targetTowers[0].OwnerId != targetTowers[1].OwnerId)
			{
				throw new System.Exception("Teleport aborted; source and destination towers aren't the same color");
			}
		}

		protected override void activate()
		{
			validate();
			StartCoroutine(teleportUnits());
		}

		private IEnumerator teleportUnits()
		{
			if(warmupDuration > 0)
			{
				yield return new WaitForSeconds(warmupDuration);
			}

			// With warmup 0.5 and duration 2, units leave at 2.5 seconds and arrive at 4.5,
			// matching the in and out effects.
			yield return new WaitForSeconds(portalAnimationDuration);

			// Read and zeroed in the same frame, so the units exist only in this local until the
			// second wait ends.
			int sourceUnitCount = targetTowers[0].UnitCount;
			targetTowers[0].UnitCount = 0;

			yield return new WaitForSeconds(portalAnimationDuration);
			targetTowers[1].UnitCount += sourceUnitCount;

			Destroy(gameObject);
		}

		protected override void activateVisualEffect()
		{
			validate();
			StartCoroutine(animate());
		}

		protected IEnumerator animate()
		{
			if (warmupDuration > 0)
			{
				yield return new WaitForSeconds(warmupDuration);
			}

			var inEffect = Instantiate(portalInEffectPrefab);
			inEffect.transform.position = targetTowers[0].transform.position + new Vector3(0, 3, 0);
			audioSource.PlayOneShot(portalInSoundEffect);

			yield return new WaitForSeconds(portalAnimationDuration);

			var outEffect = Instantiate(portalOutEffectPrefab);
			outEffect.transform.position = targetTowers[1].transform.position + new Vector3(0, 3, 0);
			audioSource.PlayOneShot(portalOutSoundEffect);

			yield return new WaitForSeconds(portalAnimationDuration);

			Destroy(gameObject);
		}
	}
}
