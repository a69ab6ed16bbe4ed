using System.Collections.Generic;
using Fallen.Effects;
using Fallen.Entities;
using UnityEngine;

namespace Fallen.Abilities
{
	/// <summary>
	/// An ability used on demand: it hits every other entity in its HitBox, then cools down.
	/// </summary>
	public class ActiveAbility : Ability
	{
		public enum AbilityStyle
		{
			Primary,
			Secondary
		}

		private static int _lastExecutionId;

		public AbilityStyle Style;

		public float Cooldown = 1;

		public float DeltaHealth = -1;

		public HitBox HitBox;

		/// <summary>
		/// Optional; a copy is attached to each target before the hit lands.
		/// </summary>
		public GameObject Effect;

		public EffectAttachStyle EffectAttachStyle;

		private float _readyTime;

		/// <summary>
		/// The share of the cooldown still to run: 1 just after use, 0 when ready.
		/// </summary>
		public float CooldownRemaining => Cooldown > 0 ? Mathf.Clamp01((_readyTime - Time.time) / Cooldown) : 0;

		public bool AttemptAbility(Entity source)
		{
			if (Time.time < _readyTime)
			{
				return false;
			}

			_readyTime = Time.time + Cooldown;
			source.SetAnimatorAttack();

			var context = new AbilityContext
			{
				Source = source,
				Ability = this,
				DeltaHealth = DeltaHealth,
				AbilityExecutionId = ++_lastExecutionId
			};
			foreach (var hit in new List<GameObject>(HitBox.Collided))
			{
				var target = hit ? hit.GetComponent<Entity>() : null;
				if (!target || target == source)
				{
					continue;
				}
				if (Effect)
				{
					Instantiate(Effect).transform.SetParent(target.AttachPointByStyle(EffectAttachStyle), false);
				}
				target.ApplyAbilityContext(context);
			}

			CoreGame.Game.Triggers.AbilityUsed.Invoke(this);
			return true;
		}
	}
}
