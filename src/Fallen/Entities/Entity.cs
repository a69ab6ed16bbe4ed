/*
 * Models a living game character, player or enemy, with health, status flags, equipped weapons and
 * carried loot. Awake equips child items, hides the loot holder and announces the entity. Ability
 * attempts go through the equipped items. Damage and healing arrive through ApplyAbilityContext,
 * which clamps health, raises health events and starts the death coroutine at zero. Status setters
 * fire their events before the flag changes. Death disables all actions, releases loot and
 * destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fallen.Abilities;
using Fallen.Effects;
using Fallen.Triggers;
using UnityEngine;

namespace Fallen.Entities
{
	public class Entity : MonoBehaviour
	{
		public string DisplayName;
		
		public Transform SelfTransform;

		public CharacterController SelfCharacterController;

		public SpriteDirectionSync SpriteDirectionSync;
		
		public SpriteColorSync SpriteColorSync;

		public Animator WeaponEffects;

		public Animator GroundWeaponEffects;

		public Transform[] ItemAttachPoints;

		public Transform LootAttachPoint;

		public List<Item> EquippedItems;

		/// <summary>
		/// Cached from the hidden loot holder, so it only changes when LootItem rebuilds it.
		/// </summary>
		public Item[] LootedItems { get; private set; }

		public bool Dead;

		public float Health;

		public float MaxHealth;

		public List<Quality> Qualities;

		#region Status Trackers

		public bool CanMove = true;

		public bool CanAttack = true;

		public bool CanGetHit = true;

		public float SpeedBase = 1;

		public float SpeedRatio = 1;

		public float DamageRatio = 1;

		#endregion

		#region Triggers

		public EntityHealthChanged EntityHealthChanged = new EntityHealthChanged();

		public EntityLootChanged EntityLootChanged = new EntityLootChanged();

		public CanMoveStatusChanged CanMoveStatusChanged = new CanMoveStatusChanged();

		public CanAttackStatusChanged CanAttackStatusChanged = new CanAttackStatusChanged();

		public CanBeHitStatusChanged CanBeHitStatusChanged = new CanBeHitStatusChanged();

		#endregion

		#region Defined Properties

		/// <summary>
		/// Returns 0 instead of dividing when MaxHealth is zero or negative.
		/// </summary>
		public float HealthPercentage => MaxHealth > 0 ? Health / MaxHealth : 0;

		/// <summary>
		/// For example, SpeedBase 3 and SpeedRatio 0.5 give a Speed of 1.5.
		/// </summary>
		public float Speed => SpeedBase * SpeedRatio;

		#endregion

		public void Awake()
		{
			SelfTransform = transform;
			SelfCharacterController = GetComponent<CharacterController>();
			
			// For enemies, EnemyController.Awake sets Health again, so the value here only counts
			// when nothing else sets it.
			Health = MaxHealth;
			
			// Includes inactive children. Items are spread round-robin over the attach points, so
			// 3 items on 2 points land on points 0, 1 and 0.
			EquippedItems = GetComponentsInChildren<Item>(true).ToList();
			for (var i = 0; i < EquippedItems.Count; i++)
			{
				EquippedItems[i].SetEquipped(this, true);
				EquippedItems[i].transform.SetParent(ItemAttachPoints[i % ItemAttachPoints.Length], false);
			}

			LootedItems = LootAttachPoint.GetComponentsInChildren<Item>();
			// The loot holder stays inactive so carried items are not visible and not active in
			// the scene.
			LootAttachPoint.gameObject.SetActive(false);
			
			CoreGame.Game.Triggers.EntityCreated.Invoke(this);
		}

		/// <summary>
		/// Every equipped item gets the attempt, and each fires its own abilities that match the
		/// style.
		/// </summary>
		public void AttemptAbility(ActiveAbility.AbilityStyle style)
		{
			if (!CanAttack)
			{
				return;
			}

			for (var i = 0; i < EquippedItems.Count; i++)
			{
				EquippedItems[i].AttemptAbility(this, style);
			}
		}

		#region State Setters

		public void SetMoveStatus(bool canMove)
		{
			// Listeners run before CanMove is updated, so they must read the argument rather than
			// the field.
			CanMoveStatusChanged.Invoke(canMove);
			CanMove = canMove;
		}

		public void SetAttackStatus(bool canAttack)
		{
			CanAttackStatusChanged.Invoke(canAttack);
			CanAttack = canAttack;
		}

		public void SetCanBeHitStatus(bool canBeHit)
		{
			CanBeHitStatusChanged.Invoke(canBeHit);
			CanGetHit = canBeHit;
		}

		#endregion

		public virtual void Move(Vector3 motion)
		{
			if (!CanMove)
			{
				return;
			}
			
			SelfCharacterController.Move(motion);
			SelfTransform.rotation = Quaternion.LookRotation(motion);
		}

		public Item GrabPotentialItem()
		{
			Item potentialItem = null;
			// Searches a radius of 2 around the entity on the Item layer only.
			var colliders = Physics.OverlapSphere(SelfTransform.position, 2, Layer.GetMask(Layer.Item));
			for (var i = 0; i < colliders.Length; i++)
			{
				potentialItem = colliders[i].GetComponent<Item>();
				// Stops at the first collider whose Item is not currently equipped.
				if (potentialItem && !potentialItem.Equipped)
				{
					break;
				}
			}

			return potentialItem;
		}

		public virtual void PickUpItem()
		{
			if (!CanAttack)
			{
				return;
			}

			var potentialItem = GrabPotentialItem();
			
			if (potentialItem)
			{
				PickUpItem(potentialItem);
			}
		}

		/// <summary>
		/// Only slot 0 is swapped. The old weapon is unequipped and dropped in the new item's
		/// place, taking its position and rotation.
		/// </summary>
		public virtual void PickUpItem(Item potentialItem)
		{
			if (EquippedItems.Count > 0)
			{
				var oldWeapon = EquippedItems[0];
				oldWeapon.SetEquipped(null, false);
				oldWeapon.transform.SetParent(null);
				oldWeapon.transform.position = potentialItem.transform.position;
				oldWeapon.transform.rotation = potentialItem.transform.rotation;

				EquippedItems[0] = potentialItem;
			}
			else
			{
				EquippedItems.Add(potentialItem);
			}
			
			// The item is parented without keeping its world position, then its local pose is
			// reset so AttachOffset alone places it.
			potentialItem.transform.SetParent(ItemAttachPoints[0], false);
			potentialItem.transform.localPosition = potentialItem.AttachOffset;
			potentialItem.transform.localRotation = Quaternion.identity;
			potentialItem.transform.localScale = Vector3.one;
			
			potentialItem.SetEquipped(this, true);

			SpriteDirectionSync.SetNewWeapon(potentialItem);
			
			CoreGame.Game.Triggers.ItemEquipped.Invoke(potentialItem, this);
		}

		public virtual void LootItem()
		{
			var potentialItem = GrabPotentialItem();
			if (!potentialItem)
			{
				return;
			}

			potentialItem.SetEquipped(null, false);
			
			// The item keeps its world position when it joins the loot holder.
			potentialItem.transform.SetParent(LootAttachPoint, true);
			// GetComponentsInChildren skips inactive objects by default, so the holder is switched
			// on briefly to list its items, then hidden again.
			LootAttachPoint.gameObject.SetActive(true);
			LootedItems = LootAttachPoint.GetComponentsInChildren<Item>();
			LootAttachPoint.gameObject.SetActive(false);
			
			EntityLootChanged.Invoke(this);
		}

		/// <summary>
		/// Damage is ignored while the entity cannot be hit, but healing still applies.
		/// </summary>
		public virtual void ApplyAbilityContext(AbilityContext context)
		{
			if (context.DeltaHealth < 0 && !CanGetHit)
			{
				return;
			}

			var healthBefore = Health;
			// For example, with Health 3 and MaxHealth 5, a DeltaHealth of -4 gives Health 0 and
			// deltaHealth -3, which leads to death. A DeltaHealth of +4 gives Health 5 and
			// deltaHealth 2. Both events report this clamped change.
			Health = Mathf.Clamp(Health + context.DeltaHealth, 0, MaxHealth);
			var deltaHealth = Health - healthBefore;
			
			EntityHealthChanged.Invoke(this, context, deltaHealth, Health);
			CoreGame.Game.Triggers.EntityHealthChanged.Invoke(this, context, deltaHealth, Health);

			if (Health - Mathf.Epsilon <= 0)
			{
				// The Dead check keeps later hits during the death delay from starting a second
				// death coroutine.
				if (!Dead)
				{
					Die(context);
				}
			}
			else if (!Mathf.Approximately(0, deltaHealth))
			{
				// The hit flash plays only for real health loss on an entity that is still alive.
				if (deltaHealth < 0)
				{
					SpriteColorSync.SetHitReact();
				}
			}
		}

		public virtual void Die(AbilityContext context)
		{
			StartCoroutine(AsyncDie(context));
		}

		/// <summary>
		/// Flags are cleared first so nothing can act on or hit the entity during the one-second
		/// wait.
		/// </summary>
		protected virtual IEnumerator AsyncDie(AbilityContext context)
		{
			Dead = true;

			SetMoveStatus(false);
			SetAttackStatus(false);
			SetCanBeHitStatus(false);
			
			Debug.Log("Defeated " + name, this);

			SpriteColorSync.SetDie();

			CoreGame.Game.Triggers.EntityDefeated.Invoke(this, context);

			yield return new WaitForSeconds(1);

			// The child list is copied first, because unparenting while looping over the transform
			// changes its children. Unparenting keeps the loot alive after the Destroy below.
			foreach (var lootedItem in LootAttachPoint.Cast<Transform>().ToArray())
			{
				lootedItem.SetParent(null, true);
			}
			
 			Destroy(gameObject);
		}

		/// <summary>
		/// Compares by asset name, so a different Quality asset with the same name also matches.
		/// </summary>
		public bool HasQuality(string qualityName)
		{
			if (Qualities == null)
			{
				return false;
			}

			for (var i = 0; i < Qualities.Count; i++)
			{
				if (Qualities[i].name == qualityName)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Compares by reference to the exact Quality asset.
		/// </summary>
		public bool HasQuality(Quality quality)
		{
			return Qualities != null && Qualities.Contains(quality);
		}

		public void SetAnimatorAttack()
		{
			SpriteDirectionSync.SetAttack();
		}

		/// <summary>
		/// Maps an effect attach style to the transform that effects should follow. Any value not
		/// handled here throws.
		/// </summary>
		public Transform AttachPointByStyle(EffectAttachStyle style)
		{
			switch (style)
			{
				case EffectAttachStyle.Entity:
				{
					return SelfTransform;
				}
				case EffectAttachStyle.Sprite:
				{
					return SpriteDirectionSync.SelfTransform;
				}
				case EffectAttachStyle.AttackCenter:
				{
					return SpriteDirectionSync.AttackCenter.transform;
				}
				case EffectAttachStyle.WeaponEffects:
				{
					return WeaponEffects.transform;
				}
				case EffectAttachStyle.GroundWeaponEffects:
				{
					return GroundWeaponEffects.transform;
				}
				default:
					throw new ArgumentOutOfRangeException(nameof(style), style, null);
			}
		}
	}
}
