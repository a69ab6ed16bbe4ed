/*
 * Carries the defeated Entity and the context whose Source made the kill.
 */
using Fallen.Abilities;
using Fallen.Entities;
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class EntityDefeated : UnityEvent<Entity, AbilityContext> { }
}
