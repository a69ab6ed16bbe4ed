/*
 * UnityEvent that carries the Item that was just created.
 */
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class ItemCreated : UnityEvent<Item> { }
}
