/*
 * Carries the respawned PlayerEntity; TrackActivePlayer starts following its transform.
 */
using Fallen.Entities;
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class PlayerRespawn : UnityEvent<PlayerEntity> { }
}
