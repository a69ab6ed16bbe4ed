/*
 * Color that SpriteColorSync applies to a sprite whose BaseColor is white.
 */
using UnityEngine;

namespace Fallen
{
    public class SpriteColorHolder : MonoBehaviour
    {
        public Color HeldColor;
    }
}
