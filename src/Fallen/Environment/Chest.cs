/*
 * Opens once when the player walks into its trigger: plays the open animation, waits Delay
 * seconds, then spawns the Item prefab at SpawnPoint.
 */
using System.Collections;
using UnityEngine;

namespace Fallen.Environment
{
	public class Chest : MonoBehaviour
	{
		public Animator Animator;

		public GameObject Item;

		public Transform SpawnPoint;

		public float Delay;

		public bool Entered;

		public void OnTriggerEnter(Collider other)
		{
			if (!other.gameObject.CompareTag("Player"))
			{
				return;
			}
			
			if (!Entered)
			{
				// The flag is set before the coroutine starts, so later overlaps cannot open the
				// chest again.
				Entered = true;
				StartCoroutine(AsyncOpenChest());
			}
		}

		public IEnumerator AsyncOpenChest()
		{
			if (Animator)
			{
				Animator.SetTrigger("Open");
			}

			if (Delay > 0)
			{
				yield return new WaitForSeconds(Delay);
			}

			Instantiate(Item, SpawnPoint.position, SpawnPoint.rotation);

			// Only this component is destroyed. The chest object and its animator stay in the
			// scene.
			Destroy(this);
		}
	}
}
