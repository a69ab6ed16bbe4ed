/*
 * Shows the weapon name and icon whenever an equipped item is reported, listening only while
 * enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fallen.UI
{
	public class WeaponInfo : UIBehaviour
	{
		public Text ItemName;
		public Image Icon;

		protected override void OnEnable()
		{
			base.OnEnable();
			CoreGame.Game.Triggers.ItemEquipped.AddListener(this.OnItemEquipped);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			CoreGame.Game.Triggers.ItemEquipped.RemoveListener(this.OnItemEquipped);
		}

		public void OnItemEquipped(Item item, Entities.Entity entity)
		{
			// Null items and unequip events are ignored, so the last equipped weapon stays shown.
			if (!item || !item.Equipped) return;

			this.ItemName.text = item.DisplayName;
			this.Icon.overrideSprite = item.Icon;
		}
	}
}
