/*
 * Plays the animator's "Open" state shortly after each player respawn.
 */
using System.Collections;
using Fallen.Entities;
using UnityEngine;

namespace Fallen.Environment
{
	public class AnimateOnRespawn : MonoBehaviour
	{
		public Animator Animator;

		public void Start()
		{
			CoreGame.Game.Triggers.PlayerRespawn.AddListener(OnPlayerRespawn);
		}

		private void OnPlayerRespawn(PlayerEntity player)
		{
			StartCoroutine(PlayAfterDelay());
		}

		private IEnumerator PlayAfterDelay()
		{
			// A 0.05s wait comes before the animator is enabled and "Open" is played.
			yield return new WaitForSeconds(.05f);
			Animator.enabled = true;
			Animator.Play("Open");
		}
	}
}
