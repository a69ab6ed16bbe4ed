/*
 * UnityEvent that carries the new can-move status as a bool.
 */
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class CanMoveStatusChanged : UnityEvent<bool> { }
}
