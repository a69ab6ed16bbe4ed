/*
 * UnityEvent that carries the ActiveAbility that was used.
 */
using Fallen.Abilities;
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class AbilityUsed : UnityEvent<ActiveAbility> { }
}
