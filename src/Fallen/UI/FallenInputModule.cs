/*
 * Extends the standalone input module with three game buttons, each routed as its own event to
 * whatever GameObject is currently selected. ShouldActivateModule wakes the module when any of
 * them is pressed. Process runs the normal UI processing first, then dispatches attack, alternate
 * attack and swap to handlers on the selected object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fallen.UI
{
    class FallenInputModule : StandaloneInputModule
    {
        #region Variables
        public string AttackButton = "Fire1";
        public string AltAttackButton = "Fire3";
        public string SwapButton = "Fire2";
        #endregion

        #region Button Execution
        /// <summary>
        /// These overloads are the callbacks ExecuteEvents invokes on each matching handler
        /// component of the target.
        /// </summary>
        void Execute(IAttackHandler handler, BaseEventData eventData)
        {
            handler.OnAttack(eventData);
        }
        
        void Execute(IAltAttackHandler handler, BaseEventData eventData)
        {
            handler.OnAltAttack(eventData);
        }
        
        void Execute(ISwapHandler handler, BaseEventData eventData)
        {
            handler.OnSwap(eventData);
        }
        #endregion

        #region Overrides
        public override bool ShouldActivateModule()
        {
            bool should = base.ShouldActivateModule();
            
            should |= Input.GetButtonDown(this.AttackButton);
            should |= Input.GetButtonDown(this.AltAttackButton);
            should |= Input.GetButtonDown(this.SwapButton);
            
            return should;
        }

        public override void Process()
        {
            base.Process();

            // With nothing selected the three buttons are ignored, so a handler receives them only
            // while its object holds the selection.
            if(this.eventSystem.currentSelectedGameObject == null)
            {
                return;
            }
            
            var data = this.GetBaseEventData();

            // The checks are independent: buttons pressed in the same frame each send their own
            // event.
            if (Input.GetButtonDown(this.AttackButton))
                ExecuteEvents.Execute<IAttackHandler>(this.eventSystem.currentSelectedGameObject, data, Execute);

            if (Input.GetButtonDown(this.AltAttackButton))
                ExecuteEvents.Execute<IAltAttackHandler>(this.eventSystem.currentSelectedGameObject, data, Execute);
        
            if (Input.GetButtonDown(this.SwapButton))
                ExecuteEvents.Execute<ISwapHandler>(this.eventSystem.currentSelectedGameObject, data, Execute);
        }
        #endregion
    }
}
