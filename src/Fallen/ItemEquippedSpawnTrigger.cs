/*
 * Fires its spawn event when an item whose DisplayName equals ItemName is equipped.
 */
using Fallen.Entities;

namespace Fallen
{
	public class ItemEquippedSpawnTrigger : SpawnTrigger
	{
		public string ItemName;

		public void Start()
		{
			CoreGame.Game.Triggers.ItemEquipped.AddListener(OnItemEquipped);
		}

		private void OnItemEquipped(Item item, Entity entity)
		{
			// Exact match only, unlike the substring match in EntityDeathSpawnTrigger.
			if (item.DisplayName == ItemName)
			{
				Spawn.Invoke();
			}
		}
	}
}
