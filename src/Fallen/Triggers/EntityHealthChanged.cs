/*
 * Carries entity, context, health delta and current health; a negative delta means damage.
 */
using Fallen.Abilities;
using Fallen.Entities;
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class EntityHealthChanged : UnityEvent<Entity, AbilityContext, float, float> { }
}
