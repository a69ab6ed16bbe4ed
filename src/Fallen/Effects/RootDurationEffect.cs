using System.Collections;
using Fallen.Entities;
using Framework.Extensions;
using UnityEngine;

namespace Fallen.Effects
{
	/// <summary>
	/// Roots the entity it sits under for Duration seconds, then frees it and removes itself.
	/// </summary>
	public class RootDurationEffect : MonoBehaviour
	{
		public float Duration = 2;

		public void Start()
		{
			StartCoroutine(AsyncRoot(gameObject.GetComponentInAncestor<Entity>()));
		}

		private IEnumerator AsyncRoot(Entity entity)
		{
			entity.SetMoveStatus(false);
			yield return new WaitForSeconds(Duration);
			entity.SetMoveStatus(true);
			Destroy(gameObject);
		}
	}
}
