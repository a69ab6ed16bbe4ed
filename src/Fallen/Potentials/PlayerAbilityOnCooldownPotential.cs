/*
 * Counts every PlayerAbilityUsedOnCooldown event without a filter and completes once Achieved
 * reaches Target. Unlike the kill potentials, it completes before raising PotentialUpdate.
 */
using Fallen.Abilities;

namespace Fallen.Potentials
{
    public class PlayerAbilityOnCooldownPotential : CountingPotential
    {
        public virtual void OnEnable()
        {
            CoreGame.Game.Triggers.PlayerAbilityUsedOnCooldown.AddListener(OnUsedOnCooldown);
        }

        public virtual void OnDisable()
        {
            CoreGame.Game.Triggers.PlayerAbilityUsedOnCooldown.RemoveListener(OnUsedOnCooldown);
        }

        public void OnUsedOnCooldown(ActiveAbility ability)
        {
            Achieved++;
            if (Achieved >= Target)
            {
                CompletePotential();
            }
            PotentialUpdate.Invoke();
        }
    }
}
