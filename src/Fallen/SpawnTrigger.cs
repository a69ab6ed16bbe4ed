/*
 * Holds the Spawn event that a Spawner on this object or an ancestor listens to.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Fallen
{
    public class SpawnTrigger : MonoBehaviour
    {
        public UnityEvent Spawn = new UnityEvent();
    }
}
