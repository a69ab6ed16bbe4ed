/*
 * Spawns a player prefab at the spawn point on game start and again after every player death.
 * GameEnd disables the component, which unsubscribes it and stops further respawns. Every spawned
 * player picks up the same weapon Item, created on the first spawn only. Each spawn then raises
 * PlayerRespawn with the new entity.
 */
using CoreGame;
using Fallen.Abilities;
using Fallen.Entities;
using UnityEngine;

namespace Fallen
{
	public class PlayerGenerator : MonoBehaviour
	{
		public Transform InitialSpawnPoint;
		public GameObject PlayerPrefab;
		public GameObject InitialWeaponPrefab;
		public int TimesSpawned;
		public Color[] PlayerColors;
		[HideInInspector]
		public Item InitialWeapon;
		
		public void OnEnable()
		{
			Game.Triggers.PlayerDeath.AddListener(RespawnPlayer);
			Game.Triggers.GameStart.AddListener(OnGameStart);
			Game.Triggers.GameEnd.AddListener(OnGameEnd);
		}
		public void OnDisable()
		{
			Game.Triggers.PlayerDeath.RemoveListener(RespawnPlayer);
			Game.Triggers.GameStart.RemoveListener(OnGameStart);
			Game.Triggers.GameEnd.RemoveListener(OnGameEnd);
		}
		public void RespawnPlayer(Entity oldPlayer, AbilityContext context)
		{			
			SpawnPlayer();
		}
		public void OnGameStart()
		{
			SpawnPlayer();	
		}
		public void OnGameEnd()
		{
			// Disabling runs OnDisable, which removes the PlayerDeath listener, so later deaths
			// spawn nothing.
			enabled = false;
		}
		public void SpawnPlayer()
		{


			// The weapon is only instantiated while TimesSpawned is zero, and later players pick
			// up that same InitialWeapon instance.
			if (TimesSpawned == 0)
			{
				var weapon = Instantiate(InitialWeaponPrefab);
				InitialWeapon = weapon.GetComponent<Item>();
			}
			
			var newPlayer = Instantiate(PlayerPrefab, InitialSpawnPoint.position, InitialSpawnPoint.rotation);
			var newPlayerEntity = newPlayer.GetComponent<PlayerEntity>();
			newPlayerEntity.PickUpItem(InitialWeapon);
			// Colours cycle by spawn count: with three colours, the fourth spawn (TimesSpawned 3)
			// takes index 0 again.
			newPlayerEntity.SpriteColorSync.ColorHolder.HeldColor = PlayerColors[TimesSpawned%PlayerColors.Length];
			
			Game.Triggers.PlayerRespawn.Invoke(newPlayerEntity);
			// The count is raised after PlayerRespawn fires, so its listeners still read the count
			// from before this spawn.
			TimesSpawned++;
		}
	}
}
