/*
 * Carries an object taking aggro; PlayerAggroPotential adds it to its set.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class AggroPlayer : UnityEvent<GameObject> { }
}
