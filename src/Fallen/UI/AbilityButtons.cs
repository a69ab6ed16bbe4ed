/*
 * Shows the primary and secondary abilities of the equipped item in two button slots, each with an
 * icon, a name and a cooldown fill. ItemEquipped and ItemChanged both lead to OnItemChanged, which
 * picks the tracked abilities from the item's ActiveAbilities and sets border alpha, icon and
 * text. Update then refreshes each fill every frame from the tracked ability's CooldownRemaining.
 */
using Fallen.Abilities;
using Fallen.Entities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace Fallen.UI
{
    public class AbilityButtons : UIBehaviour
    {
        public Image AttackBorder;
        public Image AttackImage;
        public Text AttackText;
        public Image AltAttackBorder;
        public Image AltAttackImage;
        public Text AltAttackText;

        public ActiveAbility TrackedAttackAbility;
        public ActiveAbility TrackedAltAttackAbility;
        
        protected override void OnEnable()
        {
            base.OnEnable();
            CoreGame.Game.Triggers.ItemEquipped.AddListener(OnItemEquipped);
            CoreGame.Game.Triggers.ItemChanged.AddListener(OnItemChanged);
        }
        
        protected override void OnDisable()
        {
            base.OnDisable();
            CoreGame.Game.Triggers.ItemEquipped.RemoveListener(OnItemEquipped);
            CoreGame.Game.Triggers.ItemChanged.RemoveListener(OnItemChanged);
        }

        public void OnItemEquipped(Item item, Entity entity)
        {
            OnItemChanged(item);
        }

        public void OnItemChanged(Item item)
        {
            // Changes to an unequipped item are ignored so they cannot clear the slots. A null
            // item passes through and clears both slots.
            if (item && !item.Equipped)
            {
                return;
            }
            // Both slots are cleared first so that an item lacking one style leaves that slot
            // empty rather than showing the previous item's ability.
            TrackedAttackAbility = null;
            TrackedAltAttackAbility = null;
            if (item)
            {
                for (int i = 0; i < item.ActiveAbilities.Length; i++)
                {
                    ActiveAbility ability = item.ActiveAbilities[i];
                    // If several abilities share a style, the last one in the array wins. Any
                    // style other than Primary or Secondary throws before any slot is drawn.
                    switch (ability.Style)
                    {
                        case ActiveAbility.AbilityStyle.Primary:
                            TrackedAttackAbility = ability;
                            break;
                        case ActiveAbility.AbilityStyle.Secondary:
                            TrackedAltAttackAbility = ability;
                            break;
                        default:
                            throw new System.ArgumentOutOfRangeException();
                    }
                }
            }
            // A slot whose ability has no icon is shown as empty, although Update still sets its
            // fill.
            if (TrackedAttackAbility && TrackedAttackAbility.Icon)
            {
                // The border fades to full alpha over half a second, ignoring time scale, while
                // empty slots fade to half alpha.
                AttackBorder.CrossFadeAlpha(1f, 0.5f, true);
                AttackImage.overrideSprite = TrackedAttackAbility.Icon;
                AttackImage.enabled = true;
                AttackText.text = TrackedAttackAbility.DisplayName;
            }
            else
            {
                AttackBorder.CrossFadeAlpha(0.5f, 0.5f, true);
                AttackImage.overrideSprite = null;
                AttackImage.enabled = false;
                AttackText.text = string.Empty;
            }
            if (TrackedAltAttackAbility && TrackedAltAttackAbility.Icon)
            {
                AltAttackBorder.CrossFadeAlpha(1f, 0.5f, true);
                AltAttackImage.overrideSprite = TrackedAltAttackAbility.Icon;
                AltAttackImage.enabled = true;
                AltAttackText.text = TrackedAltAttackAbility.DisplayName;
            }
            else
            {
                AltAttackBorder.CrossFadeAlpha(0.5f, 0.5f, true);
                AltAttackImage.overrideSprite = null;
                AltAttackImage.enabled = false;
                AltAttackText.text = string.Empty;
            }
        }

        public void Update()
        {
            if (TrackedAttackAbility)
            {
                // The fill is 1 minus CooldownRemaining, so 0.25 remaining shows as 0.75 filled.
                AttackImage.fillAmount = 1f - TrackedAttackAbility.CooldownRemaining;
            }
            if (TrackedAltAttackAbility)
            {
                AltAttackImage.fillAmount = 1f - TrackedAltAttackAbility.CooldownRemaining;
            }
        }
    }
}
