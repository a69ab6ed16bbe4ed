/*
 * UnityEvent that carries the Entity whose loot changed.
 */
using Fallen.Entities;
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class EntityLootChanged : UnityEvent<Entity> { }
}
