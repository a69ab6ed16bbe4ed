/*
 * Counts player deaths from the PlayerDeath event, filtered by the overridable CountThisKill, and
 * completes when Achieved reaches Target. It subscribes on enable and unsubscribes only on
 * destroy, so it keeps counting while disabled.
 */
using Fallen.Abilities;
using Fallen.Entities;

namespace Fallen.Potentials
{
    public class PlayerDeadPotential : CountingPotential
    {
        /// <summary>
        /// Prevents a second AddListener when the component is enabled again after being disabled.
        /// </summary>
        public bool Listening;

        public virtual void OnEnable()
        {
            if (!Listening)
            {
                Listening = true;
                CoreGame.Game.Triggers.PlayerDeath.AddListener(OnPlayerDeath);
            }
        }

        public virtual void OnDestroy()
        {
            if (Listening)
            {
                CoreGame.Game.Triggers.PlayerDeath.RemoveListener(OnPlayerDeath);
            }
        }

        public void OnPlayerDeath(PlayerEntity target, AbilityContext context)
        {
            if (CountThisKill(target, context))
            {
                Achieved++;
                PotentialUpdate.Invoke();
                if (Achieved >= Target)
                {
                    CompletePotential();
                }
            }
        }

        /// <summary>
        /// The base filter accepts every death, and subclasses narrow it.
        /// </summary>
        public virtual bool CountThisKill(PlayerEntity target, AbilityContext context)
        {
            return true;
        }
    }
}
