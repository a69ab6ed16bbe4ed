/*
 * Counts hits on the player only while the attacker's health percentage lies within
 * HealthPercentageRange. The x component is the lower bound and y the upper, both inclusive.
 */
using Fallen.Abilities;
using Fallen.Entities;
using LanleVan.Framework.Utility;
using UnityEngine;

namespace Fallen.Potentials
{
	public class GetHitWithHealthPotential : GetHitPotential
	{
		public Vector2 HealthPercentageRange;

		public override bool CountThisHit(Entity target, AbilityContext context)
		{
			if(!(target is PlayerEntity))
			{
				return false;
			}
			// The health checked is the attacking source's, not that of the player who was hit.
			var enemyHealthPercentage = context.Source.HealthPercentage;
			return enemyHealthPercentage >= HealthPercentageRange.x && enemyHealthPercentage <= HealthPercentageRange.y;
		}
	}
}
