/*
 * Base component for item goals. Subclasses track progress and call CompletePotential, which
 * grants the optional AbilityAdder ability to OwningItem, advances the item's potential tier and
 * raises PotentialAchieved.
 */
using Fallen.Abilities;
using UnityEngine;

namespace Fallen.Potentials
{
    public class Potential : MonoBehaviour
    {
        public Item OwningItem;
        public AbilityAdder AbilityAdder;

        public string DisplayDescription;

        public PotentialUpdate PotentialUpdate = new PotentialUpdate();

        /// <summary>
        /// The ContextMenu attribute also lets this method be run from the component's inspector
        /// menu.
        /// </summary>
        [ContextMenu("Complete Potential")]
        public void CompletePotential()
        {
            // Unity's bool conversion skips the ability grant when no AbilityAdder is assigned,
            // but OwningItem is always required.
            if (AbilityAdder)
            {
                AbilityAdder.AddToItem(OwningItem);
            }

            OwningItem.AdvancePotentialTier();
            
            CoreGame.Game.Triggers.PotentialAchieved.Invoke(this, OwningItem);
            Debug.Log("Completed Potential " + name);
        }

        public virtual float CompletedPercentage => 0f;
    }
}
