/*
 * Shows one sub-bar per ability of the item that was just equipped or changed, and hides the
 * remaining bars. It also offers a helper that turns small counts into Roman numerals. The panel
 * listens to the game's item triggers only between enable and disable, so only an active panel
 * reacts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Fallen.Abilities;
using Fallen.Entities;

namespace Fallen.UI
{
    public class AbilityInfos : UIBehaviour
    {
        #region Variables
        /// <summary>
        /// Needs at least as many entries as any item has abilities, since the bars are filled from
        /// index zero upward.
        /// </summary>
        public AbilityInfo[] SubBars;
        #endregion
        
        #region AbilityInfo Hook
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

        public void OnItemEquipped(Item item, Entity entity)
        {
            this.OnItemChanged(item);
        }
        
        public void OnItemChanged(Item item)
        {
            // A non-null item that is not equipped leaves the bars as they are; a null item falls
            // through and hides every bar.
            if(item && !item.Equipped)
            {
                return;
            }
            
            int activateCount = 0;
            
            if(item)
            {
                for(int i = 0; i < item.Abilities.Length; i++)
                {
                    this.SubBars[activateCount++].SetAbility(item.Abilities[i]);
                    this.SubBars[i].gameObject.SetActive(true);
                }
            }

            // Example: an item with two abilities and four sub-bars shows bars 0 and 1 and hides
            // bars 2 and 3.
            for(int i = activateCount; i < this.SubBars.Length; i++)
            {
                this.SubBars[i].gameObject.SetActive(false);
            }
        }
        #endregion
        
        #region Helpers
        /// <summary>
        /// Covers 1 to 6; 0 and any other value, negatives included, give a dash.
        /// </summary>
        public static string ToRoman(int value)
        {
            switch(value)
            {
                case 0:
                    return "-";
                case 1:
                    return "I";
                case 2:
                    return "II";
                case 3:
                    return "III";
                case 4:
                    return "IV";
                case 5:
                    return "V";
                case 6:
                    return "VI";
            }
            
            return "-";
        }
        #endregion
    }
}
