/*
 * Keeps this object's position on the current player's transform and takes the new player from
 * each PlayerRespawn event. Listeners are added on enable and removed on disable.
 */
using CoreGame;
using Fallen.Entities;
using UnityEngine;
using UnityEngine.Events;

namespace Fallen
{
    public class TrackActivePlayer : MonoBehaviour
    {
        public Transform SelfTransform;
        public Transform PlayerTransform;

        public void Awake()
        {
            SelfTransform = transform;
        }

        public void OnEnable()
        {
            Game.Triggers.PlayerRespawn.AddListener(UpdatePlayer);
        }

        public void OnDisable()
        {
            Game.Triggers.PlayerRespawn.RemoveListener(UpdatePlayer);
        }

        private void UpdatePlayer(PlayerEntity player)
        {
            PlayerTransform = player.SelfTransform;
            // Unity's null check skips a player without a usable SelfTransform, leaving enabled as
            // it was.
            if (PlayerTransform)
            {
                enabled = true;
            }
        }

        public void Update()
        {
            // Without a live tracked transform, the object stays at its last position.
            if (PlayerTransform)
            {
                SelfTransform.position = PlayerTransform.position;
            }
        }
    }
}
