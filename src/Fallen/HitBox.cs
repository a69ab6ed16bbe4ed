/*
 * Keeps the set of GameObjects currently inside this trigger. Several colliders on one object
 * count once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fallen
{
	public class HitBox : MonoBehaviour
	{
		public HashSet<GameObject> Collided = new HashSet<GameObject>();

		public void OnTriggerEnter(Collider other)
		{
			Collided.Add(other.gameObject);
		}

		public void OnTriggerExit(Collider other)
		{
			Collided.Remove(other.gameObject);
		}
	}
}
