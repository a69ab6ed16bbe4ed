using Fallen.Triggers;
using UnityEngine;

namespace CoreGame
{
	/// <summary>
	/// The start: sits on the scene's game object beside the TriggerHouse and hands its events to
	/// every script once it wakes.
	/// </summary>
	[RequireComponent(typeof(TriggerHouse))]
	public class Game : MonoBehaviour
	{
		public static TriggerHouse Triggers { get; private set; }

		public static bool Initalized { get; private set; }

		public void Awake()
		{
			Triggers = GetComponent<TriggerHouse>();
			Initalized = true;
		}

		public void OnDestroy()
		{
			Initalized = false;
		}
	}
}
