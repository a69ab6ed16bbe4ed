/*
 * Counts player kills of non-player entities for which HasQuality reports the configured Quality;
 * short-circuiting means that check runs only for player kills.
 */
using Fallen.Abilities;
using Fallen.Entities;
using UnityEngine;

namespace Fallen.Potentials
{
    public class PlayerKillWithQualityPotential : KillPotential
    {
		public Quality Quality;
	    
        public override bool CountThisKill(Entity target, AbilityContext context)
        {
            return !(target is PlayerEntity) 
                && context.Source is PlayerEntity 
                && target.HasQuality(Quality);
        }
    }
}
