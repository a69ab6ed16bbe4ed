/*
 * Counts player kills of non-player entities made while the player's HealthPercentage lies inside
 * HealthPercentageRange, with x as the inclusive minimum and y as the inclusive maximum.
 */
using Fallen.Abilities;
using Fallen.Entities;
using UnityEngine;

namespace Fallen.Potentials
{
    public class PlayerKillWithHealthPotential : KillPotential
    {
		public Vector2 HealthPercentageRange;

        public override bool CountThisKill(Entity target, AbilityContext context)
        {
            if (target is PlayerEntity || !(context.Source is PlayerEntity))
            {
                return false;
            }
            float percent = context.Source.HealthPercentage;
            return percent >= HealthPercentageRange.x && percent <= HealthPercentageRange.y;
        }
    }
}
