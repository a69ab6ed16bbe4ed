/*
 * Carries an Item; AbilityButtons rebuilds its slots from it when it is equipped.
 */
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class ItemChanged : UnityEvent<Item> { }
}
