/*
 * UnityEvent that carries the new can-attack status as a bool.
 */
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class CanAttackStatusChanged : UnityEvent<bool> { }
}
