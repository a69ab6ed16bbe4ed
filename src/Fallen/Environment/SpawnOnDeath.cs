/*
 * Spawns ObjectPrefab at this object's pose on the next player death, then stops listening and
 * removes itself.
 */
using Fallen.Abilities;
using Fallen.Entities;
using UnityEngine;

namespace Fallen.Environment
{
	public class SpawnOnDeath : MonoBehaviour
	{

		public GameObject ObjectPrefab;
		
		public void Start()
		{
			CoreGame.Game.Triggers.PlayerDeath.AddListener(OnPlayerDeath);
		}

		private void OnPlayerDeath(PlayerEntity player, AbilityContext context)
		{
			Instantiate(ObjectPrefab, transform.position, transform.rotation);
			
			// The listener is removed before the component is destroyed, so the global trigger
			// keeps no callback to it.
			CoreGame.Game.Triggers.PlayerDeath.RemoveListener(OnPlayerDeath);
			
			Destroy(this);
		}
	}
}
