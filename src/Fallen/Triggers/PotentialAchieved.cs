/*
 * Carries the completed Potential and the Item that owns it.
 */
using Fallen.Potentials;
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class PotentialAchieved : UnityEvent<Potential, Item> { }
}
