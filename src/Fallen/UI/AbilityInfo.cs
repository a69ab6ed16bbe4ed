/*
 * Fills a UI panel from an Ability, showing its tier as a Roman numeral from AbilityInfos.ToRoman
 * along with its icon, name and description. Every UI field must be assigned before SetAbility is
 * called.
 */
using Fallen.Abilities;
using UnityEngine;
using UnityEngine.UI;

namespace Fallen.UI
{
    public class AbilityInfo : MonoBehaviour
    {
        public Text Tier;
	    public Image Icon;
	    public Text DisplayName;
	    public Text DisplayDescription;

	    public void SetAbility(Ability newAbility)
	    {
		    Tier.text = AbilityInfos.ToRoman(newAbility.Tier);
		    Icon.overrideSprite = newAbility.Icon;
		    DisplayName.text = newAbility.DisplayName;
		    DisplayDescription.text = newAbility.DisplayDescription;
	    }
	    
    }
}
