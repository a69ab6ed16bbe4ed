/*
 * Fires its spawn event whenever a defeated entity's GameObject name contains EntityName.
 */
using Fallen.Abilities;
using Fallen.Entities;

namespace Fallen
{
	public class EntityDeathSpawnTrigger : SpawnTrigger
	{
		public string EntityName;

		public void Start()
		{
			CoreGame.Game.Triggers.EntityDefeated.AddListener(OnEntityDeath);
		}

		private void OnEntityDeath(Entity entity, AbilityContext context)
		{
			// This is a substring match, so for example "Boss (Clone)" matches an EntityName of
			// "Boss".
			if (entity.name.Contains(EntityName))
			{
				Spawn.Invoke();
			}
		}
	}
}
