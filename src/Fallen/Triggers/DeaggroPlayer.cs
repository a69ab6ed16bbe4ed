/*
 * Carries an object dropping aggro; PlayerAggroPotential removes it from its set.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class DeaggroPlayer : UnityEvent<GameObject> { }
}
