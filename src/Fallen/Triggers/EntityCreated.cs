/*
 * UnityEvent that carries the Entity that was just created.
 */
using Fallen.Entities;
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class EntityCreated : UnityEvent<Entity> { }
}
