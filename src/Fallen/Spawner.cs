/*
 * Instantiates ToSpawn at this object's position SpawnDelaySeconds after a child SpawnTrigger
 * fires. PreSpawn arms the timer, Update spawns once the delay has elapsed, and a one-shot spawner
 * then removes itself.
 */
using UnityEngine;

namespace Fallen
{
    public class Spawner : MonoBehaviour
    {
        public GameObject ToSpawn;
        public bool OneShot = true;
        public float SpawnDelaySeconds;

        private bool _spawned;
        private float _spawnTimer;
        private SpawnTrigger _trigger;

        /// <summary>
        /// Uses realtimeSinceStartup, so the delay keeps running while Time.timeScale is 0.
        /// </summary>
        private float Elapsed => Time.realtimeSinceStartup - _spawnTimer;

        public void Start()
        {
            _trigger = GetComponentInChildren<SpawnTrigger>();
            // GetComponentInChildren must find a SpawnTrigger, otherwise this line fails.
            _trigger.Spawn.AddListener(PreSpawn);
        }

        public void Update()
        {
            if (_spawned && Elapsed >= SpawnDelaySeconds)
            {
                Spawn();
            }
        }

        private void PreSpawn()
        {
            _spawned = true;
            _spawnTimer = Time.realtimeSinceStartup;
        }

        private void Spawn()
        {
            GameObject spawnedObject = Instantiate(ToSpawn);
            spawnedObject.transform.position = transform.position;
            spawnedObject.transform.SetParent(null, true);
            if (OneShot)
            {
                Destroy(this);
            }
            // Disarms a repeating spawner until the next trigger. Firing the trigger again while
            // armed restarts the delay.
            _spawned = false;
        }
    }
}
