/*
 * Shows the equipped item's potential tier as a Roman numeral and fills one sub-bar per potential.
 * It refreshes whenever an item is equipped or changed. Listeners are added in OnEnable and
 * removed in OnDisable, so a disabled panel gets no updates.
 */
using Fallen.Abilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fallen.UI
{
	public class PotentialBars : UIBehaviour
	{
		public CanvasGroup Group;
		public Text Tier;
		public PotentialBar[] SubBars;

		protected override void OnEnable()
		{
			base.OnEnable();

            CoreGame.Game.Triggers.ItemEquipped.AddListener(this.OnItemEquipped);
            CoreGame.Game.Triggers.ItemChanged.AddListener(this.OnItemChanged);
		}

		protected override void OnDisable()
		{
			base.OnDisable();

            CoreGame.Game.Triggers.ItemEquipped.RemoveListener(this.OnItemEquipped);
            CoreGame.Game.Triggers.ItemChanged.RemoveListener(this.OnItemChanged);
		}

        public void OnItemEquipped(Item item, Entities.Entity entity)
        {
            OnItemChanged(item);
        }

        public void OnItemChanged(Item item)
        {
            // An unequipped item leaves the display untouched. A null item falls through, skips
            // the tier and the loop, and hides every bar.
            if(item && !item.Equipped)return;

            // The tier is shown one-based, so CurrentPotentialTier 0 displays as ToRoman(1).
            if(item) Tier.text = AbilityInfos.ToRoman(item.CurrentPotentialTier + 1);

            var index = 0;

			// Loop over all the potentials.
            if(item)
            for (var i = 0; i < item.Potentials.Length; ++i)
            {
                var potential = item.Potentials[i];

                SubBars[index++].SetPotential(potential);
                SubBars[i].gameObject.SetActive(true);
            }

            // Hide remaining bars.
            for (var i = index; i < SubBars.Length; ++i)
            {
                SubBars[i].gameObject.SetActive(false);
            }

            // The whole group is hidden when no bar was filled.
            Group.alpha = index > 0 ? 1 : 0;
        }

	}
}
