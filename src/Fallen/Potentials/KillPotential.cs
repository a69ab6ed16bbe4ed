/*
 * Counts defeated entities toward Target. Each EntityDefeated event goes through the subclass
 * filter CountThisKill. Each accepted kill bumps Achieved and notifies listeners, and the
 * potential completes once Achieved reaches Target.
 */
using Fallen.Abilities;
using Fallen.Entities;
using UnityEngine.Events;

namespace Fallen.Potentials
{
    public abstract class KillPotential : CountingPotential
    {
        /// <summary>
        /// Subclasses decide which defeats count, and they may also change Achieved themselves
        /// before returning.
        /// </summary>
        public abstract bool CountThisKill(Fallen.Entities.Entity target, AbilityContext context);

        public virtual void OnEnable()
        {
            CoreGame.Game.Triggers.EntityDefeated.AddListener(OnEntityDefeated);
        }

        public virtual void OnDisable()
        {
            CoreGame.Game.Triggers.EntityDefeated.RemoveListener(OnEntityDefeated);
        }

        public void OnEntityDefeated(Entities.Entity target, AbilityContext context)
        {
            if (CountThisKill(target, context))
            {
                Achieved++;
                PotentialUpdate.Invoke();
                // With a Target of 0, the first counted kill completes the potential.
                if (Achieved >= Target)
                {
                    CompletePotential();
                }
            }
        }
    }
}
