/*
 * Tracks the set of game objects currently aggroing the player. The global AggroPlayer and
 * DeaggroPlayer triggers add and remove entries while the component is enabled. PlayerHasAggro is
 * true whenever that set is non-empty.
 */
using System.Collections.Generic;
using CoreGame;
using UnityEngine;

namespace Fallen
{
	public class PlayerAggroTracker : MonoBehaviour
	{
		public List<GameObject> AggroTargets = new List<GameObject>();
		public bool PlayerHasAggro { get { return AggroTargets.Count > 0; } }
		
		private void Update()
		{
		}
		public void OnEnable()
		{
			// Clearing on enable drops entries left over from before a disable, since deaggro
			// events that fired while unsubscribed were never seen.
			AggroTargets.Clear();
			Game.Triggers.AggroPlayer.AddListener(PushAggro);
			Game.Triggers.DeaggroPlayer.AddListener(PopAggro);

		}
		public void OnDisable()
		{
			Game.Triggers.AggroPlayer.RemoveListener(PushAggro);
			Game.Triggers.DeaggroPlayer.RemoveListener(PopAggro);
		}
		public bool IsAggroing(GameObject entity)
		{
			return AggroTargets.Contains(entity);
		}
		
		public void PushAggro(GameObject entity)
		{
			// The duplicate check keeps each entity at most once, so a single PopAggro fully
			// removes it.
			if (!AggroTargets.Contains(entity))
			{
				AggroTargets.Add(entity);
			}
		}
		public void PopAggro(GameObject entity)
		{
			AggroTargets.Remove(entity);
		}
	}
}
