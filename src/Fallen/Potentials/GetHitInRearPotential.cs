/*
 * Counts a damaging hit only when it lands on the player from behind. This is judged on the ground
 * plane from where the attacker stands relative to the player, against the player's current sprite
 * facing.
 */
using System;
using Fallen.Abilities;
using Fallen.Entities;
using LanleVan.Framework.Utility;
using UnityEngine;

namespace Fallen.Potentials
{
	public class GetHitInRearPotential : GetHitPotential
	{
		public override bool CountThisHit(Entity target, AbilityContext context)
		{
			if(!(target is PlayerEntity))
			{
				return false;
			}
			var targetPos = target.SelfTransform.position;
			var attackerPos = context.Source.SelfTransform.position;
			// Height is dropped, and x and z become the 2D plane, so the y component of these
			// vectors holds world z.
			var targetPosFlat = new Vector2(targetPos.x, targetPos.z);
			var attackerPosFlat = new Vector2(attackerPos.x, attackerPos.z);
			var directionPair = attackerPosFlat - targetPosFlat;
            // The angle points from the player to the attacker, measured from +x toward +z. The
            // case tests below read it as degrees in a 0 to 360 range.
            var angle = MathHelper.GetNormalizedAngle(Mathf.Rad2Deg * Mathf.Atan2(directionPair.y, directionPair.x));
			switch (target.SpriteDirectionSync.CurrentDirection)
			{
				case Facing.Up:
					// Facing up, an attacker with a negative z offset (angle above 180) counts as
					// behind.
					return angle > 180;
				case Facing.Right:
					// Facing right, an attacker on the negative x side counts as behind.
					return angle > 90 && angle < 270;
				case Facing.Down:
					// Facing down, only attackers with a positive z offset count.
					return angle < 180;
				case Facing.Left:
					// Facing left, only attackers on the positive x side count.
					return angle < 90 || angle > 270;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
