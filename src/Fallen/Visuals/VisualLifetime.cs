/*
 * Destroys its GameObject once Duration seconds of real time have passed since it was enabled.
 * Re-enabling restarts the timer, and real time ignores the time scale.
 */
using UnityEngine;

namespace Fallen.Visuals
{
	public class VisualLifetime : MonoBehaviour
	{
		public float Duration = 2;
		public GameObject Anchor;

		private float _started = 0;

		void OnEnable()
		{
			this._started = Time.realtimeSinceStartup;
		}

		void Update()
		{
			if (this.Duration >= Time.realtimeSinceStartup - this._started) return;

			Destroy(this.gameObject);
		}
	}
}
