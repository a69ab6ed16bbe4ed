/*
 * Drives the on-screen overlays: the start screen, the area name banner, the player's health bar,
 * the fade to black around player death and the closing end screen. Game triggers subscribed while
 * enabled feed the handlers, and every visible change is made by the shared AlphaFade coroutine
 * moving a CanvasGroup's alpha. Each overlay keeps its running coroutine in a field so that a new
 * event can stop the old fade before starting its own. The death fades and the game-end sequence
 * share one field, so only one of them drives the fader at a time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Framework.Extensions;
using Fallen.Entities;
using Fallen.Abilities;

namespace Fallen.UI
{
    public class HUD : UIBehaviour
    {
        #region Variables
        public HealthBar PlayerHealthBar;
        
        public CanvasGroup AreaNameGroup;
        public Text AreaName;

        public CanvasGroup StartGroup;
        public GameObject StartButtonObject;

        public CanvasGroup FaderGroup;
        public GameObject FaderObject;

        public CanvasGroup EndScreenGroup;
        
        private Coroutine _preStartCoroutine;

        private Coroutine _nameGroupFadeCoroutine;
        private Coroutine _nameGroupFadeSubCoroutine;

        private Coroutine _playerDeathFade;
        /// <summary>
        /// Once the game end sets this, later death events no longer touch the fader.
        /// </summary>
        private bool _gameHasEnded;
        #endregion

        #region Protected Methods
        protected override void Start()
        {
            base.Start();

            this.StartGroup.gameObject.SetActive(true);
            // The handle is kept so StartPress can stop the loop that holds the start button
            // selected, which means StartPress relies on Start having run first.
            this._preStartCoroutine = this.StartCoroutine(this.AsyncPreStart());
        }
        
        protected override void OnEnable()
        {
            base.OnEnable();
            
            CoreGame.Game.Triggers.PlayerRespawn.AddListener(this.UpdatePlayer);
            CoreGame.Game.Triggers.EnteredArea.AddListener(this.OnEnterArea);

            CoreGame.Game.Triggers.PlayerDeathFadeOut.AddListener(this.OnPlayerDeathFadeOut);
            CoreGame.Game.Triggers.PlayerDeath.AddListener(this.OnPlayerDeath);

            CoreGame.Game.Triggers.GameEnd.AddListener(this.OnGameEnd);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            CoreGame.Game.Triggers.PlayerRespawn.RemoveListener(this.UpdatePlayer);
            CoreGame.Game.Triggers.EnteredArea.RemoveListener(this.OnEnterArea);

            CoreGame.Game.Triggers.PlayerDeathFadeOut.RemoveListener(this.OnPlayerDeathFadeOut);
            CoreGame.Game.Triggers.PlayerDeath.RemoveListener(this.OnPlayerDeath);
            
            CoreGame.Game.Triggers.GameEnd.RemoveListener(this.OnGameEnd);
        }
        #endregion
        
        #region Player Methods
        private void UpdatePlayer(PlayerEntity player)
        {
            this.PlayerHealthBar.SetEntity(player);
        }
        #endregion
        
        #region Area Name Methods
        private void OnEnterArea(string areaName)
        {
            // A new area cuts short any banner fade in progress, including the inner fade it is
            // waiting on, so two sequences never fight over the same alpha.
            if(this._nameGroupFadeCoroutine != null)
            {
                this.StopCoroutine(this._nameGroupFadeCoroutine);
                this._nameGroupFadeCoroutine = null;
                
                if(this._nameGroupFadeSubCoroutine != null)
                {
                    this.StopCoroutine(this._nameGroupFadeSubCoroutine);
                    this._nameGroupFadeSubCoroutine = null;
                }
            }
            
            this.AreaName.text = areaName;
            this._nameGroupFadeCoroutine = this.StartCoroutine(this.AsyncFadeName());
        }
        
        /// <summary>
        /// Runs from zero alpha up to full over three seconds of scaled time, then back to zero
        /// over another three; each yield on a Coroutine waits until that fade finishes.
        /// </summary>
        private IEnumerator AsyncFadeName()
        {
            //Set the group alpha to zero to start
            this.AreaNameGroup.alpha = 0.0f;
            
            //Stop waiting if this coroutine somehow gets restarted
            if(this._nameGroupFadeSubCoroutine != null)
            {
                this.StopCoroutine(this._nameGroupFadeSubCoroutine);
            }
            
            //Fade in
            this._nameGroupFadeSubCoroutine = this.StartCoroutine(AlphaFade(this.AreaNameGroup, 1.0f, 3.0f, true));
            yield return this._nameGroupFadeSubCoroutine;
            
            //Stop waiting if this coroutine somehow gets restarted
            if(this._nameGroupFadeSubCoroutine != null)
            {
                this.StopCoroutine(this._nameGroupFadeSubCoroutine);
            }

            //Fade out over three seconds
            this._nameGroupFadeSubCoroutine = this.StartCoroutine(AlphaFade(this.AreaNameGroup, 0.0f, 3.0f, true));
            yield return this._nameGroupFadeSubCoroutine;
        }
        
        public static IEnumerator AlphaFade(CanvasGroup group, float alpha, float fadeTime, bool scaled)
        {
            // Scaled fades follow Time.time and so slow or stop with the time scale; unscaled ones
            // use Time.unscaledTime and keep running while the game is paused.
            float start = scaled ? Time.time : Time.unscaledTime;
            float initialAlpha = group.alpha;

            // Ends once alpha is approximately equal to the target; if it already is, no frame is
            // spent fading.
            while(!Mathf.Approximately(group.alpha, alpha))
            {
                float elapsed = (scaled ? Time.time : Time.unscaledTime) - start;
                // Progress is measured from the alpha captured at the start, not the current one,
                // so the fade is linear: going from 0 to 1 over 3 seconds, 1.5 seconds in gives
                // 0.5.
                float normalisedTime = Mathf.Clamp(elapsed / fadeTime, 0.0f, 1.0f);
                group.alpha = Mathf.Lerp(initialAlpha, alpha, normalisedTime);
                
                yield return null;
            }
            
            yield return true;
        }
        #endregion
        
        #region Start Press
        public void StartPress()
        {
            this.StopCoroutine(this._preStartCoroutine);
            this.StartCoroutine(this.AsyncStartPress());
        }
        
        private IEnumerator AsyncPreStart()
        {
            while(true)
            {
                if(EventSystem.current.currentSelectedGameObject != this.StartButtonObject)
                {
                    EventSystem.current.SetSelectedGameObject(this.StartButtonObject);
                }

                yield return null;
            }
        }
        
        private IEnumerator AsyncStartPress()
        {
            // The game start trigger fires before the fade, so the game begins while the start
            // screen is still fading out over half a second.
            CoreGame.Game.Triggers.GameStart.Invoke();
            
            yield return this.StartCoroutine(AlphaFade(this.StartGroup, 0.0f, 0.5f, true));
            this.StartGroup.gameObject.SetActive(false);
        }
        #endregion
        
        #region Fade to Black
        private void OnPlayerDeathFadeOut(PlayerEntity player, AbilityContext context)
        {
            if(this._gameHasEnded)
            {
                return;
            }
            
            // Any earlier fade on the fader is halted first, then the screen fades to black over
            // one second of unscaled time.
            this.HaltCoroutine(ref this._playerDeathFade);
            
            this.FaderGroup.alpha = 0.0f;
            this.FaderObject.SetActive(true);
            
            this._playerDeathFade = this.StartCoroutine(AlphaFade(this.FaderGroup, 1.0f, 1.0f, false));
        }
        
        private void OnPlayerDeath(PlayerEntity player, AbilityContext context)
        {
            if(this._gameHasEnded)
            {
                return;
            }
            
            this.HaltCoroutine(ref this._playerDeathFade);
            
            // Snaps to full black, cutting short any unfinished fade-out, then clears over one
            // second of unscaled time.
            this.FaderGroup.alpha = 1.0f;
            this.FaderObject.SetActive(true);
            
            this._playerDeathFade = this.StartCoroutine(AlphaFade(this.FaderGroup, 0.0f, 1.0f, false));
        }
        
        private void OnGameEnd()
        {
            // Setting the flag first makes later death triggers return early, so they cannot
            // cancel the end sequence stored in the same field.
            this._gameHasEnded = true;
            
            this.HaltCoroutine(ref this._playerDeathFade);
            this._playerDeathFade = this.StartCoroutine(this.AsyncGameEnd());
        }
        
        private IEnumerator AsyncGameEnd()
        {
            this.FaderGroup.alpha = 0.0f;
            this.FaderObject.SetActive(true);
            
            // The end screen appears only after the five-second fade to black has finished, and
            // then fades in over three seconds.
            yield return this.StartCoroutine(AlphaFade(this.FaderGroup, 1.0f, 5.0f, false));
            
            this.EndScreenGroup.gameObject.SetActive(true);
            this.EndScreenGroup.alpha = 0.0f;
            yield return this.StartCoroutine(AlphaFade(this.EndScreenGroup, 1.0f, 3.0f, false));
        }
        #endregion
    }
}
