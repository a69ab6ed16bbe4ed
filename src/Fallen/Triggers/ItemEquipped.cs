/*
 * Carries an Item and an Entity; AbilityButtons handles it like ItemChanged.
 */
using Fallen.Entities;
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class ItemEquipped : UnityEvent<Item, Entity> { }
}
