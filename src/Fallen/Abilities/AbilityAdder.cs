using UnityEngine;

namespace Fallen.Abilities
{
	/// <summary>
	/// Asset that gives an item a copy of its ability prefab.
	/// </summary>
	[CreateAssetMenu(fileName = "AbilityAdder", menuName = "Fallen/AbilityAdder", order = 1)]
	public class AbilityAdder : ScriptableObject
	{
		public Ability AbilityToAdd;

		public void AddToItem(Item item)
		{
			var ability = Instantiate(AbilityToAdd.gameObject);
			ability.transform.SetParent(item.transform, false);
		}
	}
}
