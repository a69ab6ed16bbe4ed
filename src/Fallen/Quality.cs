using UnityEngine;

namespace Fallen
{
	/// <summary>
	/// Empty marker type; entities and items compare qualities by reference or asset name.
	/// </summary>
	[CreateAssetMenu(fileName = "Quality", menuName = "Fallen/Quality", order = 0)]
	public partial class Quality : ScriptableObject
	{
		
	}
}
