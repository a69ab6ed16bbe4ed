/*
 * A potential whose progress is Achieved divided by Target, reported as zero when Target is not
 * positive.
 */
namespace Fallen.Potentials
{
	public class CountingPotential: Potential
	{
		public int Target;
		public int Achieved;
		public override float CompletedPercentage { get { return Target > 0 ? (float)Achieved / Target : 0; } }
	}
}
