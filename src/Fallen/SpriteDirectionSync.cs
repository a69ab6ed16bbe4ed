/*
 * Drives a sprite's animators from its parent. Each frame the parent's position change sets the
 * InMotion bool, this object's rotation is pinned to FixedRotationEuler, and the parent's yaw
 * picks one of four facings that turns on the matching animator layer and weapon sorting order.
 * SetNewWeapon and SetAnimatorController swap animators and re-apply the current facing at once,
 * and AttackCenter follows the weapon attach point while facing the current direction.
 */
using UnityEngine;

namespace Fallen
{
    /// <summary>
    /// Syncs the sprite's facing and animation with the parent's rotation and movement.
    /// </summary>
    public class SpriteDirectionSync : MonoBehaviour
    {
        public SpriteRenderer BaseSpriteRenderer;
        public Animator Base;
        public Animator Weapon;
        public FacingSortingOrder WeaponSortingOrder;
        public Transform Parent;
        public Transform SelfTransform;
        public Vector3 FixedRotationEuler;
        /// <summary>
        /// DirectionalRotations is indexed by the Facing cast to int, so it needs an entry for
        /// every facing value.
        /// </summary>
        public Quaternion ForwardRotation => Quaternion.Euler(0f, DirectionalRotations[(int)CurrentDirection], 0f);
        public Quaternion FixedRotation;
        public Transform WeaponAttachPoint;
        public Transform AttackCenter;
        public Vector3 PreviousPosition;
        public Facing PreviousDirection;
        public Facing CurrentDirection;
        public bool InMotion;
        public int MotionHash;
        public int AttackHash;
        public int DieHash;
        public float[] DirectionalRotations;

        public void Awake()
        {
            SelfTransform = transform;
            Parent = SelfTransform.parent;
            FixedRotation = Quaternion.Euler(FixedRotationEuler);
            // Seeding from the parent stops the first frame from reporting motion.
            PreviousPosition = Parent.position;
            MotionHash = Animator.StringToHash("InMotion");
            AttackHash = Animator.StringToHash("Attack");
            DieHash = Animator.StringToHash("Die");
        }

        public void Update()
        {
            Vector3 currentPosition = Parent.position;
            float dist = (PreviousPosition - currentPosition).sqrMagnitude;
            PreviousPosition = currentPosition;

            // Squared distance is compared with Mathf.Epsilon, so practically any change in
            // position between frames counts as moving.
            InMotion = dist >= Mathf.Epsilon;

            if (Base)
            {
                Base.SetBool(MotionHash, InMotion);
            }
            if (Weapon)
            {
                Weapon.SetBool(MotionHash, InMotion);
            }

            // Resetting the world rotation each frame keeps the sprite at one fixed angle however
            // the parent turns.
            SelfTransform.rotation = FixedRotation;

            float yRot = Parent.rotation.eulerAngles.y;
            // Wraps yaw into the range above -45 and up to 315, so 350 becomes -10 and lands in
            // the Up band.
            if (yRot > 315f) yRot -= 360f;

            // The 45 degree test only decides whether to re-bucket. For example, with the current
            // entry at 90, a yaw of 120 changes nothing, while 140 re-buckets to Down.
            if (Mathf.Abs(DirectionalRotations[(int)CurrentDirection] - yRot) > 45f)
            {
                // rotation change
                PreviousDirection = CurrentDirection;
                if (yRot < 45f)
                {
                    CurrentDirection = Facing.Up;
                }
                else if (yRot >= 45f && yRot < 135f)
                {
                    CurrentDirection = Facing.Right;
                }
                else if (yRot >= 135f && yRot < 225f)
                {
                    CurrentDirection = Facing.Down;
                }
                else if (yRot >= 225f)
                {
                    CurrentDirection = Facing.Left;
                }
                if (Base)
                {
                    SetDirectionalLayerWeight(Base, CurrentDirection);
                }
                if (Weapon)
                {
                    SetDirectionalLayerWeight(Weapon, CurrentDirection);
                }
                if (WeaponSortingOrder)
                {
                    WeaponSortingOrder.SetFacing(CurrentDirection);
                }
            }

            if (AttackCenter)
            {
                // WeaponAttachPoint must be assigned whenever AttackCenter is.
                AttackCenter.position = WeaponAttachPoint.position;
                AttackCenter.rotation = Quaternion.Euler(0f, DirectionalRotations[(int)CurrentDirection], 0f);
            }
        }

        private void SetDirectionalLayerWeight(Animator animator, Facing facing)
        {
            // Layer d gets weight 1 only when it equals the facing's int value. Layer 0 is never
            // touched.
            for (int d = 1; d <= 4; d++)
            {
                animator.SetLayerWeight(d, d == (int)facing ? 1f : 0f);
            }
        }

        public void SetNewWeapon(Item item)
        {
            Weapon = item.GetComponent<Animator>();
            WeaponSortingOrder = item.GetComponent<FacingSortingOrder>();
            if (Weapon)
            {
                SetDirectionalLayerWeight(Weapon, CurrentDirection);
            }
            if (WeaponSortingOrder)
            {
                WeaponSortingOrder.SetFacing(CurrentDirection);
            }
        }

        public void SetAttack()
        {
            if (Base)
            {
                Base.SetTrigger(AttackHash);
            }
        }
        
        public void SetDie()
        {
            if (Base)
            {
                Base.SetTrigger(DieHash);
            }
        }

        public void SetAnimatorController(RuntimeAnimatorController controller)
        {
            if (Base)
            {
                // Scale is reset before the swap, and motion and layer weights are re-applied so
                // the new controller matches the current state right away.
                SelfTransform.localScale = Vector3.one;
                Base.runtimeAnimatorController = controller;
                Base.SetBool(MotionHash, InMotion);
                SetDirectionalLayerWeight(Base, CurrentDirection);
            }
        }
    }
}
