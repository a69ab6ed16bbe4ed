/*
 * Plays one-time narrated lines in response to game events: respawn, death, entering named areas,
 * equipping named items and using an ability. Each handler checks a WhisperData's Sent flag and
 * often whether the player carries an item with a given display name. SendWhisper then marks the
 * whisper sent and queues it. A single coroutine drains the queue, showing portrait, speaker and
 * text while the clip plays, one whisper at a time. Listeners are added in Start, and the player
 * reference that the item checks use is set by the respawn event.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fallen.Abilities;
using Fallen.Entities;
using Framework.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace Fallen.UI
{
	public class Whispers : MonoBehaviour
	{
		public PlayerEntity Player;

        public SoundEventListener EventListener;
		public Queue<WhisperData> WhisperQueue = new Queue<WhisperData>();
        public CanvasGroup Group;
        public Image Portrait;
        public Text Header;
        public Text Body;

        private Coroutine _processQueueCoroutine;

		public WhisperData FallenSpawn;
		public WhisperData FallenGreatHall;
		public WhisperData FallenMadness;
		public WhisperData FallenNature;
		public WhisperData FallenDie;

		public WhisperData MadnessPickup;
		public WhisperData MadnessTotality;

		public WhisperData NaturePickup;
		public WhisperData NatureGreatHall;
		public WhisperData NatureCliffs;
		public WhisperData NatureDefeatBoss;
		public WhisperData NatureDie;

		public GameObject NatureCliffsRegen;

		public void Start()
		{
			CoreGame.Game.Triggers.PlayerRespawn.AddListener(this.OnPlayerRespawn);
			CoreGame.Game.Triggers.PlayerDeathPreDrop.AddListener(this.OnPlayerDeath);
			CoreGame.Game.Triggers.EnteredArea.AddListener(this.OnEnterArea);
			CoreGame.Game.Triggers.ItemEquipped.AddListener(this.OnItemEquipped);
			CoreGame.Game.Triggers.AbilityUsed.AddListener(this.OnAbilityUsed);
		}

		public void CheckQueue()
		{
			// The null check keeps at most one ProcessQueue running; whispers added while it runs
			// are picked up by its loop.
			if (this.WhisperQueue.Count > 0 && this._processQueueCoroutine == null)
            {
                this._processQueueCoroutine = StartCoroutine(this.ProcessQueue());
            }
		}

		IEnumerator ProcessQueue()
		{
			while (this.WhisperQueue.Count > 0)
			{
				// Each whisper starts hidden and fades in over half a second.
				this.Group.alpha = 0;

                var whisper = WhisperQueue.Dequeue();

                StartCoroutine(HUD.AlphaFade(Group, 1, 0.5f, false));

                // Each whisper lasts at least one second: a 3.2 s clip fades out at 2.7 s and ends
                // at 3.2 s, while a 0.4 s clip still holds for one second. Unscaled time keeps
                // this timing independent of the game's time scale.
                var timeToStopVO = Time.unscaledTime + Mathf.Max(1, whisper.Clip.length);
                var timeToFadeOutImage = timeToStopVO - 0.5f;

                this.Portrait.overrideSprite = whisper.Portrait;
                this.Header.text = whisper.Speaker;
                this.Body.text = whisper.Text;

                this.EventListener.PlaySound(whisper.Clip);

                while (Time.unscaledTime < timeToFadeOutImage)
				{
					yield return null;
				}

                StartCoroutine(HUD.AlphaFade(Group, 0, 0.5f, false));

                while (Time.unscaledTime < timeToStopVO)
				{
					yield return null;
				}

				this.Group.alpha = 0;
			}

			// Clearing the handle lets the next CheckQueue start a new run.
			this._processQueueCoroutine = null;
		}

		public bool PlayerHasItem(PlayerEntity player, string itemDisplayName)
		{
			if (!player)
			{
				return false;
			}

			// Passing true includes inactive children, so carried but disabled items count.
			var items = player.GetComponentsInChildren<Item>(true);
			return items.Any(x => x.DisplayName == itemDisplayName);
		}

		private void SendWhisper(WhisperData whisper)
		{
			// Sent is set at queue time, so a whisper is queued at most once even before it plays.
			whisper.Sent = true;
			this.WhisperQueue.Enqueue(whisper);
			this.CheckQueue();
		}

		private void OnPlayerRespawn(PlayerEntity player)
		{
			this.Player = player;

			if (!this.FallenSpawn.Sent)
			{
				this.SendWhisper(this.FallenSpawn);
			}
		}

        public void OnPlayerDeath(PlayerEntity player, AbilityContext context)
		{
			// At most one death whisper is queued per death, and the Fallen line takes precedence
			// while it is unsent.
			if (!this.FallenDie.Sent && this.PlayerHasItem(this.Player, "Fallen"))
			{
				this.SendWhisper(this.FallenDie);
			}
			else if (!this.NatureDie.Sent && this.PlayerHasItem(this.Player, "Nature"))
			{
				this.SendWhisper(this.NatureDie);
			}
		}

		public void OnEnterArea(string areaName)
		{
			if (areaName == "Great Hall")
			{
				if (!this.FallenGreatHall.Sent && this.PlayerHasItem(this.Player, "Fallen"))
				{
					this.SendWhisper(this.FallenGreatHall);
				}
				else if (!this.NatureGreatHall.Sent && this.PlayerHasItem(this.Player, "Nature"))
				{
					this.SendWhisper(this.NatureGreatHall);
				}
			}
			else if (areaName == "Nature Cliffs" && !this.NatureCliffs.Sent && this.PlayerHasItem(this.Player, "Nature"))
			{
				this.SendWhisper(this.NatureCliffs);
                // The regen effect starts alongside the cliffs whisper, only on the first
                // qualifying entry.
                StartCoroutine(AsyncNatureCliffRegen());
            }
			else if (areaName == "Acolyte of Madness" && !this.NatureDefeatBoss.Sent && this.PlayerHasItem(this.Player, "Nature"))
			{
				this.SendWhisper(this.NatureDefeatBoss);
			}
		}

        private IEnumerator AsyncNatureCliffRegen()
        {
            // After half a second the Nature item is checked again. Only then is the regen object
            // spawned and parented to the player, keeping its local transform values.
            yield return new WaitForSeconds(0.5f);

            if (this.PlayerHasItem(Player, "Nature"))
            {
                var buffObject = Instantiate<GameObject>(this.NatureCliffsRegen);
                buffObject.transform.SetParent(this.Player.SelfTransform, false);
            }
        }


		public void OnItemEquipped(Item item, Entities.Entity entity)
		{
			if (item.DisplayName == "Madness")
			{
				if (!this.FallenMadness.Sent)
				{
					this.SendWhisper(this.FallenMadness);
				}
				// Both lines can be queued by the same equip, and they play in this order.
				if (!this.MadnessPickup.Sent)
				{
					this.SendWhisper(this.MadnessPickup);
				}
			}
			else if (item.DisplayName == "Nature")
			{
				if (!this.FallenNature.Sent)
				{
					this.SendWhisper(this.FallenNature);
				}
				if (!this.NaturePickup.Sent)
				{
					this.SendWhisper(this.NaturePickup);
				}
			}
		}

		public void OnAbilityUsed(ActiveAbility activeAbility)
		{
			if (!this.MadnessTotality.Sent && activeAbility.DisplayName == "Madness Totality")
			{
				this.SendWhisper(this.MadnessTotality);
			}
		}
	}
}
