/*
 * Shows a queue of messages, ability unlocks and the player's defeat, one at a time in a fading
 * panel that the player dismisses with any of the three game buttons. Callbacks push one entry
 * onto each of four parallel queues and start ProcessQueue if it is not running. That coroutine
 * brings in the next message whenever the panel's alpha is back at zero. While it runs, the
 * PopupMenu trigger reports true, which stops PlayerInput from moving, acting or grabbing the
 * selection. Meanwhile KeepSelected holds the selection on the popup so the input module sends
 * button presses here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Framework.Extensions;
using Fallen.Entities;
using Fallen.Potentials;
using Fallen.Abilities;

namespace Fallen.UI
{
    public class Popup : UIBehaviour, IAttackHandler, IAltAttackHandler, ISwapHandler
    {
        #region Variables
        public CanvasGroup Group;
        public Text Header;
        public Text AbilityName;
        public Text Body;
        public Image Icon;

        public bool CanDismiss;
        
        /// <summary>
        /// The four queues are consumed together, so every enqueue must add to all of them to keep
        /// entries aligned.
        /// </summary>
        public Queue<string> HeaderQueue = new Queue<string>();
        public Queue<string> AbilityNameQueue = new Queue<string>();
        public Queue<string> BodyQueue = new Queue<string>();
        public Queue<Sprite> IconQueue = new Queue<Sprite>();

        private Coroutine _processQueueCoroutine;
        private Coroutine _keepSelectedCoroutine;
        private Coroutine _waitForDismissCoroutine;
        private Coroutine _popupFadeCoroutine;
        #endregion

        #region Protected Methods
        protected override void Start()
        {
            base.Start();

            // Starting hidden lets ProcessQueue treat zero alpha as ready for the next message.
            this.Group.alpha = 0.0f;
            CoreGame.Game.Triggers.PotentialAchieved.AddListener(this.OnPotentialAchieved);
            CoreGame.Game.Triggers.PlayerDeath.AddListener(this.OnPlayerDeath);
        }
        #endregion

        #region Event Handling
        public void OnAttack(BaseEventData eventData)
        {
            // Presses arriving before WaitForDismiss has set CanDismiss are ignored.
            if(this.CanDismiss)
            {
                this.Dismiss();
            }
        }

        public void OnAltAttack(BaseEventData eventData)
        {
            if(this.CanDismiss)
            {
                this.Dismiss();
            }
        }

        public void OnSwap(BaseEventData eventData)
        {
            if(this.CanDismiss)
            {
                this.Dismiss();
            }
        }
        #endregion

        #region Callbacks
        public void OnPlayerDeath(PlayerEntity player, AbilityContext context)
        {
            this.HeaderQueue.Enqueue("Defeat");
            // A defeat message has no ability name or icon.
            this.AbilityNameQueue.Enqueue(string.Empty);
            this.IconQueue.Enqueue(null);
            
            // The ability is named only when the context carries one.
            if(context.Ability)
            {
                this.BodyQueue.Enqueue(string.Format("You were defeated by a <b>{0}</b> using {1}.", context.Source.DisplayName, context.Ability.DisplayName));
            }
            else
            {
                this.BodyQueue.Enqueue(string.Format("You were defeated by a <b>{0}</b>.", context.Source.DisplayName));
            }

            //Process queue
            if(this._processQueueCoroutine == null)
            {
                // Only one queue processor runs; later entries join the existing one.
                this._processQueueCoroutine = this.StartCoroutine(this.ProcessQueue());
            }
        }
        
        public void OnPotentialAchieved(Potential potential, Item item)
        {
            Ability ability = potential.AbilityAdder.AbilityToAdd;
            
            this.HeaderQueue.Enqueue(string.Format("{0} Ability Unlocked", item.DisplayName));
            this.AbilityNameQueue.Enqueue(ability.DisplayName);
            this.BodyQueue.Enqueue(ability.DisplayDescription);
            this.IconQueue.Enqueue(ability.Icon);
            
            //Process queue
            if(this._processQueueCoroutine == null)
            {
                this._processQueueCoroutine = this.StartCoroutine(this.ProcessQueue());
            }
        }
        #endregion
        
        #region Coroutines
        private IEnumerator ProcessQueue()
        {
            CoreGame.Game.Triggers.PopupMenu.Invoke(true);
            
            // Runs while a message is visible or any are waiting; it ends only when the queue is
            // empty and the last message has faded out.
            while(this.Group.alpha > 0.0f || this.HeaderQueue.Count > 0)
            {
                if(this.Group.alpha <= 0.0f)
                {
                    this.BringIn(this.HeaderQueue.Dequeue(), 
                                 this.AbilityNameQueue.Dequeue(),
                                 this.BodyQueue.Dequeue(),
                                 this.IconQueue.Dequeue());
                }

                yield return null;
            }
            
            // Clearing the handle lets the next callback start a fresh processor.
            CoreGame.Game.Triggers.PopupMenu.Invoke(false);
            this._processQueueCoroutine = null;
        }
        #endregion

        #region Bring In and Dismiss
        public void BringIn(string header, string abilityName, string body, Sprite icon)
        {
            this.Header.text = header;
            this.AbilityName.text = abilityName;
            this.Body.text = body;
            this.Icon.overrideSprite = icon;

            this.CanDismiss = false;

            // Any selection loop, dismiss timer or fade left from the previous message is halted
            // before the new one starts.
            this.HaltCoroutine(ref this._keepSelectedCoroutine);
            this.HaltCoroutine(ref this._waitForDismissCoroutine);
            this.HaltCoroutine(ref this._popupFadeCoroutine);
            
            this.Group.alpha = 0.0f;

            this._keepSelectedCoroutine = this.StartCoroutine(this.KeepSelected());
            this._waitForDismissCoroutine = this.StartCoroutine(this.WaitForDismiss());
            // Fades in over half a second of unscaled time, so it still shows while the game is
            // paused.
            this._popupFadeCoroutine = this.StartCoroutine(HUD.AlphaFade(this.Group, 1.0f, 0.5f, false));
        }

        public void Dismiss()
        {
            this.HaltCoroutine(ref this._keepSelectedCoroutine);
            this.HaltCoroutine(ref this._waitForDismissCoroutine);
            this.HaltCoroutine(ref this._popupFadeCoroutine);
            
            // The fade-out to zero is what lets ProcessQueue bring in the next entry or finish.
            this._popupFadeCoroutine = this.StartCoroutine(HUD.AlphaFade(this.Group, 0.0f, 0.5f, false));
        }
        #endregion
                
        private IEnumerator KeepSelected()
        {
            while(true)
            {
                if(EventSystem.current.currentSelectedGameObject != this.gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(this.gameObject);
                }

                yield return null;
            }
        }
        
        private IEnumerator WaitForDismiss()
        {
            float startTime = Time.unscaledTime;

            // Dismissal is locked for the first 0.3 seconds of unscaled time after the message
            // appears.
            while(Time.unscaledTime - startTime < 0.3f)
            {
                yield return null;
            }

            this.CanDismiss = true;
        }
    }
}
