/*
 * Adds up step amounts from the StepsWalked trigger and logs once whenever the running total
 * enters a new multiple of StepsPerThreshold.
 */
using CoreGame;
using UnityEngine;

namespace Fallen
{
	public class PlayerStepTracker : MonoBehaviour
	{
		public float TotalSteps;
		public float StepsPerThreshold = 10;
		
		public void OnEnable()
		{
			Game.Triggers.StepsWalked.AddListener(CountSteps);
		}
		public void OnDisable()
		{
			Game.Triggers.StepsWalked.RemoveListener(CountSteps);
		}
		public void CountSteps(float steps)
		{
			float old = TotalSteps;
			TotalSteps += steps;
			// Compares floored bucket indices before and after the addition. With a threshold of
			// 10, going from 9.5 to 10.5 moves from bucket 0 to 1 and logs, while a jump of 25
			// still logs only once.
			if (Mathf.FloorToInt(TotalSteps / StepsPerThreshold) > Mathf.FloorToInt(old / StepsPerThreshold))
			{
				Debug.Log("Step Threshold Boom");
			}
		}
	}
}
