/*
 * Announces an area's name when the player enters its trigger volume. A cooldown stops repeated
 * announcements when the player moves quickly in and out.
 */
using UnityEngine;

namespace Fallen.Environment
{
	public class AreaLabel : MonoBehaviour
	{
		public bool Entered;

		public string AreaName = "Default Area";

		public float LastTimeEntered = float.MinValue;

		public float TimeBetweenEntries = 4;

		public void OnTriggerEnter(Collider other)
		{
			if (!other.gameObject.CompareTag("Player"))
			{
				return;
			}
			
			// Entered blocks repeat handling until the player leaves, for example when several
			// player colliders enter.
			if (!Entered)
			{
				var timeSinceLevelLoad = Time.timeSinceLevelLoad;
				// The float.MinValue start lets the first entry always fire. With a gap of 4,
				// entering at 10 and again at 12 gives 14 < 12, which is false, so there is no
				// announcement. The clock still resets to 12.
				if (LastTimeEntered + TimeBetweenEntries < timeSinceLevelLoad)
				{
					CoreGame.Game.Triggers.EnteredArea.Invoke(AreaName);
				}

				LastTimeEntered = timeSinceLevelLoad;

				Entered = true;
			}
		}

		public void OnTriggerExit(Collider other)
		{
			if (!other.gameObject.CompareTag("Player"))
			{
				return;
			}
			
			Entered = false;
		}
	}
}
