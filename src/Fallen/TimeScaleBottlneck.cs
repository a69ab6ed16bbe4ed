/*
 * Pauses the game while a popup menu is visible by writing Time.timeScale every frame: 0 while the
 * last PopupMenu status was true and 1 otherwise. Any other change to timeScale is overwritten on
 * the next frame.
 */
using UnityEngine;

namespace Fallen
{
    public class TimeScaleBottlneck : MonoBehaviour
    {
        public bool PopupVisible;

        public void Start()
        {
            CoreGame.Game.Triggers.PopupMenu.AddListener(OnPopupMenuChanged);
        }

        private void OnPopupMenuChanged(bool status)
        {
            PopupVisible = status;
        }

        public void Update()
        {
            if (PopupVisible)
            {
                Time.timeScale = 0f;
            }
            else
            {
                Time.timeScale = 1f;
            }
        }
    }
}
