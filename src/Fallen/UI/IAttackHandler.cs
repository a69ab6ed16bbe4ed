/*
 * Declares three event-system handler interfaces for attack, alternate attack and swap, so
 * components can receive these as custom events carrying BaseEventData.
 */
using UnityEngine.EventSystems;
namespace Fallen.UI {
    internal interface IAttackHandler : IEventSystemHandler {
        void OnAttack(BaseEventData eventData);
    }
    internal interface IAltAttackHandler : IEventSystemHandler {
        void OnAltAttack(BaseEventData eventData);
    }
    internal interface ISwapHandler : IEventSystemHandler {
        void OnSwap(BaseEventData eventData);
    }
}
