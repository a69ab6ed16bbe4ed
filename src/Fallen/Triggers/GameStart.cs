/*
 * Parameterless UnityEvent raised for the start of the game.
 */
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class GameStart : UnityEvent { }
}
