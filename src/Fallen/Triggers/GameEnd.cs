/*
 * Parameterless UnityEvent raised for the end of the game.
 */
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class GameEnd : UnityEvent { }
}
