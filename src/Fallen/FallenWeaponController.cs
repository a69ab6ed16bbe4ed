/*
 * Defines a four-way facing with Undefined as the default zero value, and whether weapon effects
 * follow facing or ground.
 */
using UnityEngine;
using Fallen.Effects;
using Framework.Extensions;
using Framework.Sound;
using Fallen.UI;

namespace Fallen {
    public enum Facing {
        Undefined,
        Up,
        Right,
        Down,
        Left
    }

    public enum WeaponEffectStyle {
        Facing,
        Ground
    }
}
