/*
 * Holds per-enemy tuning values that EnemyController copies onto the Entity and the AI rig.
 */
using UnityEngine;

namespace Fallen
{
	public class EnemyData : ScriptableObject
	{
		private const float MinAttackDistance = 3;
		
		public float MaxHealth = 5;

		public float NormalSpeed = 2;

		public float PursuitSpeed = 3;

		public float SenseDistance = 5;

		public float AttackDistance = 3;
	}
}
