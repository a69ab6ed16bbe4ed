/*
 * Carries the ActiveAbility; PlayerAbilityOnCooldownPotential counts every raise of it.
 */
using Fallen.Abilities;
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class PlayerAbilityUsedOnCooldown : UnityEvent<ActiveAbility> { }
}
