/*
 * UnityEvent that carries a string naming the area that was entered.
 */
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class EnteredArea : UnityEvent<string> { }
}
