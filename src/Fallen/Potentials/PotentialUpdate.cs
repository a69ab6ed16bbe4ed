/*
 * Parameterless UnityEvent that potentials raise when their progress may have changed.
 */
using UnityEngine.Events;

namespace Fallen.Potentials
{
    public class PotentialUpdate : UnityEvent { }
}
