/*
 * UnityEvent that carries the new can-be-hit status as a bool.
 */
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class CanBeHitStatusChanged : UnityEvent<bool> { }
}
