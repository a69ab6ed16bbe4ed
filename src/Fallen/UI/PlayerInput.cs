/*
 * Turns player input into actions on the current player. Each frame it moves the player from the
 * movement axes, and it turns the attack, alternate attack and swap events dispatched by the input
 * module into ability attempts and item pick-ups. It keeps its own GameObject selected so those
 * events reach it. It stops doing so, along with all movement and actions, while a popup is shown
 * or no player is set. The player reference and popup flag are updated from game triggers while
 * enabled.
 */
using Framework;
using Fallen.Entities;
using UnityEngine;
using UnityEngine.EventSystems;
using Fallen.Abilities;

namespace Fallen.UI
{
    public class PlayerInput : MonoBehaviour, IAttackHandler, IAltAttackHandler, ISwapHandler
    {
        #region Variables
        public PlayerEntity Player;

        public string HorizontalAxis = "Horizontal";
        public string VerticalAxis = "Vertical";

        /// <summary>
        /// Compared with the squared length of the input, so 0.01 is a dead zone of 0.1.
        /// </summary>
        public float SqrMinimumMove = 0.01f;
        
        public bool PopupVisible;
        #endregion

        #region Properties
        /// <summary>
        /// Popup raises PopupMenu while it is showing messages, which sets PopupVisible and blocks
        /// all input here.
        /// </summary>
        public bool CanInput { get { return CoreGame.Game.Initalized && this.Player && !this.PopupVisible; } }
        #endregion

        #region Hooks
        public void OnEnable()
        {
            CoreGame.Game.Triggers.PlayerRespawn.AddListener(this.UpdatePlayer);
            CoreGame.Game.Triggers.PopupMenu.AddListener(this.OnPopupMenuChanged);
        }

        public void OnDisable()
        {
            CoreGame.Game.Triggers.PlayerRespawn.RemoveListener(this.UpdatePlayer);
            CoreGame.Game.Triggers.PopupMenu.RemoveListener(this.OnPopupMenuChanged);
        }
        #endregion

        #region Callbacks
        private void UpdatePlayer(PlayerEntity player)
        {
            this.Player = player;
        }

        private void OnPopupMenuChanged(bool status)
        {
            this.PopupVisible = status;
        }
        #endregion

        #region Event Handling
        public void OnAttack(BaseEventData eventData)
        {
            if(!this.CanInput)
            {
                return;
            }
            
            this.Player.AttemptAbility(ActiveAbility.AbilityStyle.Primary);
        }

        public void OnAltAttack(BaseEventData eventData)
        {
            if(!this.CanInput)
            {
                return;
            }
            
            this.Player.AttemptAbility(ActiveAbility.AbilityStyle.Secondary);
        }

        public void OnSwap(BaseEventData eventData)
        {
            if(!this.CanInput)
            {
                return;
            }

            this.Player.PickUpItem();
        }
        #endregion

        #region Private Methods
        Vector2 GetRawMoveVector()
        {
            Vector2 move = Vector2.zero;
            move.x = Input.GetAxisRaw(this.HorizontalAxis);
            move.y = Input.GetAxisRaw(this.VerticalAxis);

            // On the frame an axis button is first pressed, any non-zero reading is pushed to -1
            // or 1; on other frames the raw value is kept.
            if (Input.GetButtonDown(this.HorizontalAxis))
            {
                if (move.x < 0)
                    move.x = -1f;
                if (move.x > 0)
                    move.x = 1f;
            }

            if (Input.GetButtonDown(this.VerticalAxis))
            {
                if (move.y < 0)
                    move.y = -1f;
                if (move.y > 0)
                    move.y = 1f;
            }

            return move;
        }
        #endregion

        #region Update Methods
        public void Update()
        {
            if(!this.CanInput)
            {
                return;
            }

            // Claiming the selection routes the input module's button events to this object; while
            // CanInput is false the popup can hold the selection instead.
            if(EventSystem.current.currentSelectedGameObject != this.gameObject)
            {
                EventSystem.current.SetSelectedGameObject(this.gameObject);
            }

            Vector2 raw = this.GetRawMoveVector();

            if(raw.sqrMagnitude < this.SqrMinimumMove)
            {
                return;
            }

            // Example: Speed 5 at 0.02 s per frame gives a delta of 0.1, and input (1, 0) moves
            // the player 0.1 along x; vertical input maps to the world z axis.
            float delta = Time.deltaTime * this.Player.Speed;

            float moveX = raw.x * delta;
            float moveZ = raw.y * delta;
            
            Vector3 movement = new Vector3(moveX, 0.0f, moveZ);

            this.Player.Move(movement);
        }
        #endregion
    }
}
