using UnityEngine;

namespace Fallen
{
	/// <summary>
	/// Asset used as a tag that entities can have and kill goals can test for.
	/// Empty marker type; entities and items compare qualities by reference or asset name.
	/// </summary>
	[CreateAssetMenu(fileName = "Quality", menuName = "Fallen/Quality", order = 0)]
	public class Quality : ScriptableObject
	{
		
	}
}
