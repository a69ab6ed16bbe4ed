/*
 * Base class for potentials that count hits while enabled. Each health loss (negative delta) goes
 * through the subclass filter CountThisHit, then raises Achieved and PotentialUpdate, and
 * completes the potential once Achieved reaches Target.
 */
using CoreGame;
using Fallen.Abilities;
using Fallen.Entities;
using LanleVan.Framework.Utility;
using UnityEngine;

namespace Fallen.Potentials
{
	public abstract class GetHitPotential : CountingPotential
	{
		public abstract bool CountThisHit(Entity target, AbilityContext context);
		public virtual void OnEnable()
		{
			Game.Triggers.EntityHealthChanged.AddListener(OnEntityHealthChanged);
		}
		public virtual void OnDisable()
		{
			Game.Triggers.EntityHealthChanged.RemoveListener(OnEntityHealthChanged);
		}
		public void OnEntityHealthChanged(Entity target, AbilityContext context, float delta, float current)
		{
			if (delta < 0f && CountThisHit(target, context))
			{
				Achieved++;
				PotentialUpdate.Invoke();
				// Because this tests >= rather than ==, every counted hit after Target is reached
				// calls CompletePotential again.
				if (Achieved >= Target)
				{
					CompletePotential();
				}
			}
		}
	}
}
