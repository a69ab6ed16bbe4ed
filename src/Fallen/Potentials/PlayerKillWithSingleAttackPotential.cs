/*
 * Counts player kills of non-player entities that belong to one ability execution.
 */
using Fallen.Abilities;
using Fallen.Entities;
using UnityEngine;

namespace Fallen.Potentials
{
    public class PlayerKillWithSingleAttackPotential : KillPotential
    {
        public int TrackedAbilityExecutionId;

        public override bool CountThisKill(Entity target, AbilityContext context)
        {
            if (target is PlayerEntity || !(context.Source is PlayerEntity))
            {
                return false;
            }
            // Zero means no execution is tracked yet. For example, ids 7, 7, 9 give counts 1, 2,
            // then a reset to 0 followed by 1.
            if (TrackedAbilityExecutionId != 0 && TrackedAbilityExecutionId != context.AbilityExecutionId)
            {
                Achieved = 0;
				PotentialUpdate.Invoke();
            }
            TrackedAbilityExecutionId = context.AbilityExecutionId;
            return true;
        }
    }
}
