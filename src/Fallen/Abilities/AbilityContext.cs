using Fallen.Entities;

namespace Fallen.Abilities
{
	/// <summary>
	/// One use of an ability as it reaches a target; an AbilityExecutionId of 0 means none.
	/// </summary>
	public class AbilityContext
	{
		public Entity Source;

		public ActiveAbility Ability;

		public float DeltaHealth;

		public int AbilityExecutionId;
	}
}
