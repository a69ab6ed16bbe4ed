/*
 * Describes one potential tier as two parallel arrays and copies that tier's potential prefabs
 * onto an item.
 */
using Fallen.Abilities;
using Fallen.Potentials;
using UnityEngine;

namespace Fallen
{
	[System.Serializable]
	public class PotentialTier
	{
		public Potential[] PossiblePotentials;

		public AbilityAdder[] PossibleAbilityAdders;

		public void AddPotentialsToItem(Item item)
		{
			// Each potential pairs with the ability adder at the same index. If either array is
			// null or the lengths differ, nothing is added.
			if (PossiblePotentials == null || PossibleAbilityAdders == null || PossiblePotentials.Length != PossibleAbilityAdders.Length)
			{
				return;
			}
			
			for (var i = 0; i < PossiblePotentials.Length; i++)
			{
				var potential = PossiblePotentials[i];
				var potentialGameObject = Object.Instantiate(potential.gameObject);
				// A new copy of the prefab is parented under the item, keeping its local
				// transform.
				potentialGameObject.transform.SetParent(item.transform, false);

				var component = potentialGameObject.GetComponent<Potential>();
				component.AbilityAdder = PossibleAbilityAdders[i];
				component.OwningItem = item;
				// New potentials start enabled only if the item is already equipped, matching
				// SetEquipped.
				component.enabled = item.Equipped;
			}
		}
	}
}
