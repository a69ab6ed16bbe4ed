/*
 * Carries popup visibility; true makes TimeScaleBottlneck hold timeScale at 0.
 */
using UnityEngine.Events;

namespace Fallen.Triggers
{
    public class PopupMenu : UnityEvent<bool> { }
}
