/*
 * Counts a streak of player kills on non-player entities, and any loss of player health resets it
 * to zero. Kills arrive through the base EntityDefeated listener, and health changes through its
 * own EntityHealthChanged listener.
 */
using Fallen.Abilities;
using Fallen.Entities;

namespace Fallen.Potentials
{
    public class PlayerKillWithoutDamagePotential : KillPotential
    {
        public override void OnEnable()
        {
            base.OnEnable();
            CoreGame.Game.Triggers.EntityHealthChanged.AddListener(OnEntityTakesDamage);
        }
        
        public override void OnDisable()
        {
            base.OnDisable();
            CoreGame.Game.Triggers.EntityHealthChanged.RemoveListener(OnEntityTakesDamage);
        }

        public void OnEntityTakesDamage(Entity entity, AbilityContext context, float delta, float current)
        {
            // Only a negative delta on a PlayerEntity counts as damage. Healing, zero change and
            // other entities leave the streak intact.
            if (delta >= 0f || !(entity is PlayerEntity))
            {
                return;
            }
            Achieved = 0;
            PotentialUpdate.Invoke();
        }

        public override bool CountThisKill(Entity target, AbilityContext context)
        {
            return !(target is PlayerEntity) && context.Source is PlayerEntity;
        }
    }
}
