/*
 * Counts kills made by the player on non-player entities that carry a RootDurationEffect on
 * themselves or a child when the defeat event is raised.
 */
using Fallen.Abilities;
using Fallen.Effects;
using Fallen.Entities;

namespace Fallen.Potentials
{
    public class PlayerKillRootedPotential : KillPotential
    {
        public override bool CountThisKill(Entity target, AbilityContext context)
        {
            if (target is PlayerEntity || !(context.Source is PlayerEntity))
            {
                return false;
            }
            RootDurationEffect rootEffect = target.GetComponentInChildren<RootDurationEffect>();
            return rootEffect;
        }
    }
}
