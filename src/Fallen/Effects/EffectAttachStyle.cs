/*
 * Lists the choices for where an effect is attached; no behaviour is defined here.
 */
using UnityEngine;
using Framework.Extensions;
using Framework.Sound;

namespace Fallen.Effects {
    public enum EffectAttachStyle {
        Entity,
        Sprite,
        AttackCenter,
        WeaponEffects,
        GroundWeaponEffects
    }
}
