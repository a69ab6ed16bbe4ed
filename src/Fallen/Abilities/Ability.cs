using UnityEngine;

namespace Fallen.Abilities
{
	/// <summary>
	/// An ability an item holds; the item switches it on while equipped.
	/// </summary>
	public class Ability : MonoBehaviour
	{
		public string DisplayName;

		public string DisplayDescription;

		public Sprite Icon;

		public int Tier;
	}
}
