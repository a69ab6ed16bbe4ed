/*
 * UnityEvent that carries a float amount of steps walked.
 */
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class StepsWalked : UnityEvent<float> { }
}
