/*
 * Extends Entity for the player. It reports distance walked and runs a longer, staged death. Move
 * measures the displacement the character controller actually applied and raises a steps trigger.
 * Death runs once in a coroutine: after delays it fires the pre-drop, fade-out and final death
 * triggers in order, drops the equipped items, releases loot and destroys the player.
 */
using System.Collections;
using System.Linq;
using Fallen.Abilities;
using UnityEngine;

namespace Fallen.Entities
{
	public class PlayerEntity : Entity
	{
		public GameObject DeathObject;

		private Coroutine _deathCoroutine;
		
		public override void Move(Vector3 motion)
		{
			// The distance comes from the real change in position, so motion blocked by collisions
			// or by CanMove counts as less or nothing.
			var originalPosition = SelfTransform.position;

			base.Move(motion);
			
			var actualMotion = SelfTransform.position - originalPosition;
			// Distance is measured as X plus Z, ignoring height. For example, a move of (3, 0, 4)
			// counts as 7.
			var walked = Mathf.Abs(actualMotion.x) + Mathf.Abs(actualMotion.z);
			if (walked > Mathf.Epsilon)
			{
				CoreGame.Game.Triggers.StepsWalked.Invoke(walked);
			}
		}

		public override void Die(AbilityContext context)
		{
			// A stored coroutine handle stops a second death from starting.
			if (_deathCoroutine != null)
			{
				Debug.LogError("Death coroutine already running!");
				return;
			}
			
			_deathCoroutine = StartCoroutine(AsyncDie(context));
		}

		protected override IEnumerator AsyncDie(AbilityContext context)
		{
			Dead = true;

			SetMoveStatus(false);
			SetAttackStatus(false);
			SetCanBeHitStatus(false);
			
			Debug.Log("Player has been Defeated", this);

			// Timeline: the death animation plays, items drop after 0.6s, the fade-out starts 1s
			// later, and the final death and defeat triggers fire 1s after that.
			SpriteDirectionSync.SetDie();

			yield return new WaitForSeconds(.6f);

			CoreGame.Game.Triggers.PlayerDeathPreDrop.Invoke(this, context);

			for (var i = 0; i < EquippedItems.Count; i++)
			{
				EquippedItems[i].SetEquipped(null, false);
				EquippedItems[i].transform.SetParent(null, true);
			}

			if (DeathObject)
			{
				Instantiate(DeathObject, transform.position, Quaternion.identity);
			}
			
			SpriteColorSync.SetDie();

			yield return new WaitForSeconds(1);
			
			// Only a killing ability with this exact display name also ends the game.
			if (context.Ability.DisplayName == "Madness Totality")
			{
				CoreGame.Game.Triggers.GameEnd.Invoke();
			}

			CoreGame.Game.Triggers.PlayerDeathFadeOut.Invoke(this, context);

			yield return new WaitForSeconds(1);

			CoreGame.Game.Triggers.PlayerDeath.Invoke(this, context);
			// Unlike the base Entity, the defeat trigger fires about 2.6s after death, just before
			// the object is destroyed.
			CoreGame.Game.Triggers.EntityDefeated.Invoke(this, context);

			foreach (var lootedItem in LootAttachPoint.Cast<Transform>().ToArray())
			{
				lootedItem.SetParent(null, true);
			}

			Destroy(gameObject);
		}
	}
}
