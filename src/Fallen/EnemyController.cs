/*
 * Drives an AI-controlled enemy by linking its Entity, the RAIN AI rig and a set of abilities.
 * Awake copies the EnemyData values onto the Entity and onto the rig's visual sensor. Start writes
 * the attack distance into the AI's working memory. Each frame, Update writes the current speed
 * there as well. Attack events fire every ability in the move set whose style matches, and the
 * Entity's move-status event stops the AI motor when movement is disabled.
 */
using Fallen.Abilities;
using Fallen.Entities;
using Fallen.UI;
using RAIN.Core;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fallen
{
	public class EnemyController : MonoBehaviour, IAttackHandler, IAltAttackHandler
	{
		private const string CurrentSpeed = "currentSpeed";
		private const string CloseDistance = "closeDistance";
		private const string VisualSensor = "Visual Sensor";

		public EnemyData EnemyData;

		public GameObject MoveSetContainer;

		private ActiveAbility[] _moveSet;

		private Entity _entity;
		private AIRig _aiRig;

		private void Awake()
		{
			_entity = GetComponent<Entity>();
			_aiRig = GetComponentInChildren<AIRig>();
			// The move set comes from the MoveSetContainer object, not from the Entity's equipped
			// items.
			_moveSet = MoveSetContainer.GetComponents<ActiveAbility>();
			
			_entity.CanMoveStatusChanged.AddListener(OnMoveStatusChanged);

			// The early return skips the health, sensor range and speed setup below.
			if (EnemyData == null)
			{
				Debug.LogError("NO ENEMY DATA ATTACHED");
				return;
			}
			
			_entity.MaxHealth = EnemyData.MaxHealth;
			_entity.Health = EnemyData.MaxHealth;
			
			var senses = _aiRig.AI.Senses;
			for (var i = 0; i < senses.Sensors.Count; i++)
			{
				var sensor = senses.Sensors[i];
				// Only sensors named exactly "Visual Sensor" get their range set, and each one
				// that matches is changed.
				if (sensor.SensorName == VisualSensor)
				{
					var visual = (RAIN.Perception.Sensors.VisualSensor) sensor;
					visual.Range = EnemyData.SenseDistance;
				}
			}
			
			_entity.SpeedBase = EnemyData.NormalSpeed;
		}

		private void Start()
		{
			// The AI reads closeDistance from working memory to decide when the target is close
			// enough to attack.
			_aiRig.AI.WorkingMemory.SetItem(CloseDistance, EnemyData.AttackDistance);
		}

		private void OnMoveStatusChanged(bool canMove)
		{
			if (!canMove)
			{
				_aiRig.AI.Motor.Stop();
			}
		}
		
		private void Update()
		{
			// Zero is published whenever the Entity cannot move, so the AI sees it as stopped.
			var speed = _entity.CanMove ? GetAdjustedSpeed(false) : 0;
			_aiRig.AI.WorkingMemory.SetItem(CurrentSpeed, speed);
		}

		public float GetAdjustedSpeed(bool isPursuing)
		{
			// As a side effect this rewrites SpeedBase, and Update calls it with false every
			// frame. For example, with NormalSpeed 2 and SpeedRatio 0.5, Speed becomes 1.
			_entity.SpeedBase = isPursuing ? EnemyData.PursuitSpeed : EnemyData.NormalSpeed;
			return _entity.CanMove ? _entity.Speed : 0;
		}

		public void OnAttack(BaseEventData eventData)
		{
			FireMoveWithStyle(ActiveAbility.AbilityStyle.Primary);
		}

		public void OnAltAttack(BaseEventData eventData)
		{
			FireMoveWithStyle(ActiveAbility.AbilityStyle.Secondary);
		}

		private void FireMoveWithStyle(ActiveAbility.AbilityStyle style)
		{
			for (var i = 0; i < _moveSet.Length; i++)
			{
				var ability = _moveSet[i];
				if (ability.Style == style)
				{
					ability.AttemptAbility(_entity);
				}
			}
		}
	}
}
