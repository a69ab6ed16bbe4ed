/*
 * Counts only player deaths that pass the base filter and whose killing source is the Entity that
 * GetComponentInAncestor finds from the owning item.
 */
using CoreGame;
using Fallen.Abilities;
using Fallen.Entities;
using Framework.Extensions;

namespace Fallen.Potentials
{
    public class PlayerDeadByWielderPotential : PlayerDeadPotential
    {
        public override bool CountThisKill(PlayerEntity player, AbilityContext context)
        {
            return base.CountThisKill(player, context) &&
                   OwningItem.gameObject.GetComponentInAncestor<Entity>() == context.Source;
        }
    }
}
