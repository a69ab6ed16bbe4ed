/*
 * Carries the dead PlayerEntity and the context whose Source did the killing.
 */
using Fallen.Abilities;
using Fallen.Entities;
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class PlayerDeath : UnityEvent<PlayerEntity, AbilityContext> { }
}
