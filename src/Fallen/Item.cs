/*
 * Represents a weapon or pickup that carries abilities and tiered potentials. Awake adds the
 * starting abilities and the current tier's potentials, collects the components and starts
 * unequipped. SetEquipped moves ownership and turns abilities and potentials on or off, opposite
 * to the pickup visuals. Advancing a tier destroys the old potentials and adds the next tier's.
 * The component lists are then rebuilt after a frame, or on OnEnable if the item is inactive.
 */
using System.Collections;
using System.Collections.Generic;
using Fallen.Abilities;
using Fallen.Entities;
using Fallen.Potentials;
using UnityEngine;

namespace Fallen
{
	public class Item : MonoBehaviour
	{
		public string DisplayName;

		public Vector3 AttachOffset;
		
		public RuntimeAnimatorController AnimatorController;

		public Sprite Icon;

		#region AbilityProperties

		public bool Equipped;

		public ActiveAbility[] ActiveAbilities;

		public Ability[] Abilities;

		public Potential[] Potentials;

		public AbilityAdder[] InitialAbilities;

		public int CurrentPotentialTier;

		public PotentialTier[] PotentialTiers;

		#endregion

		public SpriteRenderer PickupVisual;

		public Collider PickupCollider;

		public List<Quality> Qualities;

		public Entity OwningEntity;

		private bool _awaitingRefresh;
		
		public void Awake()
		{
			// Order matters: abilities and potentials must be added before the lists below are
			// collected. SetEquipped then disables everything, which requires those arrays to be
			// filled.
			CoreGame.Game.Triggers.ItemCreated.Invoke(this);
			for (var i = 0; i < InitialAbilities.Length; i++)
			{
				InitialAbilities[i].AddToItem(this);
			}
			// Past the last tier, no potentials are added.
			if (CurrentPotentialTier < PotentialTiers.Length)
			{
				PotentialTiers[CurrentPotentialTier].AddPotentialsToItem(this);
			}
			Abilities = GetComponentsInChildren<Ability>(true);
			ActiveAbilities = GetComponentsInChildren<ActiveAbility>(true);
			Potentials = GetComponentsInChildren<Potential>(true);

			SetEquipped(null, false);
		}

		public void SetEquipped(Entity owningEntity, bool shouldEquip)
		{
			OwningEntity = owningEntity;
			// The owner's animator controller is replaced only when equipping to a real owner and
			// the item has its own controller.
			if (OwningEntity && AnimatorController && shouldEquip)
			{
				OwningEntity.SpriteDirectionSync.SetAnimatorController(AnimatorController);
			}
			
			Equipped = shouldEquip;
			
			for (var i = 0; i < Abilities.Length; i++)
			{
				Abilities[i].enabled = shouldEquip;
			}
							
			for (var i = 0; i < Potentials.Length; i++)
			{
				Potentials[i].enabled = shouldEquip;
			}

			PickupVisual.enabled = !shouldEquip;
			PickupCollider.enabled = !shouldEquip;
		}

		public void AttemptAbility(Entity source, ActiveAbility.AbilityStyle style)
		{
			for (var i = 0; i < ActiveAbilities.Length; i++)
			{
				// Every active ability matching the style is tried. Each one that refuses raises
				// the cooldown trigger, whoever the source is.
				if (ActiveAbilities[i].Style == style)
				{
					if (!ActiveAbilities[i].AttemptAbility(source))
					{
						CoreGame.Game.Triggers.PlayerAbilityUsedOnCooldown.Invoke(ActiveAbilities[i]);
					}
				}
			}
		}

		public void RequestRefresh()
		{
			_awaitingRefresh = true;
			// An inactive item cannot run coroutines, so the pending flag lets OnEnable finish the
			// refresh later.
			if (gameObject.activeInHierarchy)
			{
				StartCoroutine(AsyncRefresh());
			}
		}

		public void OnEnable()
		{
			if (_awaitingRefresh)
			{
				FinalizeRefresh();
			}
		}

		private IEnumerator AsyncRefresh()
		{
			// Destroy takes effect at the end of the frame, so waiting one frame keeps destroyed
			// potentials out of the rebuilt lists.
			yield return null;
			FinalizeRefresh();
		}

		/// <summary>
		/// Rebuilds all three component lists and matches their enabled state to Equipped, then
		/// announces the change.
		/// </summary>
		public void FinalizeRefresh()
		{
			Abilities = GetComponentsInChildren<Ability>(true);
			ActiveAbilities = GetComponentsInChildren<ActiveAbility>(true);
			for (var i = 0; i < Abilities.Length; i++)
			{
				Abilities[i].enabled = Equipped;
			}
			
			Potentials = GetComponentsInChildren<Potential>(true);
			for (var i = 0; i < Potentials.Length; i++)
			{
				Potentials[i].enabled = Equipped;
			}
			
			CoreGame.Game.Triggers.ItemChanged.Invoke(this);
		}

		/// <summary>
		/// Destroys the current potentials' objects, moves up one tier and adds that tier's
		/// potentials if it exists. The refresh runs afterwards.
		/// </summary>
		public void AdvancePotentialTier()
		{
			for (var i = 0; i < Potentials.Length; i++)
			{
				Destroy(Potentials[i].gameObject);
			}

			CurrentPotentialTier++;
			if (CurrentPotentialTier < PotentialTiers.Length)
			{
				PotentialTiers[CurrentPotentialTier].AddPotentialsToItem(this);
			}

			RequestRefresh();
		}
	}
}
