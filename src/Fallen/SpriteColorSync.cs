/*
 * Each frame sets a sprite renderer's color. It uses BaseColor when no holder is assigned or
 * BaseColor is not white, and otherwise the holder's color with BaseColor's alpha. It also fires
 * the HitReact and Die animator triggers and runs in edit mode so the tint also shows in the
 * editor.
 */
using UnityEngine;

namespace Fallen
{
    [ExecuteInEditMode]
    public class SpriteColorSync : MonoBehaviour
    {
        public Animator SelfAnimator;
        public SpriteColorHolder ColorHolder;
        public SpriteRenderer TargetSpriteRenderer;
        public int HitReactHash;
        public int DieHash;
        public Color BaseColor = Color.white;

        public void Awake()
        {
            // Without a target renderer the component switches itself off. Awake still resolves
            // the animator and hashes, so SetHitReact and SetDie keep working.
            if (!TargetSpriteRenderer)
            {
                enabled = false;
            }
            SelfAnimator = SelfAnimator ? SelfAnimator : GetComponent<Animator>();
            HitReactHash = Animator.StringToHash("HitReact");
            DieHash = Animator.StringToHash("Die");
        }

        public void Update()
        {
            if (TargetSpriteRenderer)
            {
                if (ColorHolder == null)
                {
                    TargetSpriteRenderer.color = BaseColor;
                    return;
                }
                // White counts as no tint. For example, BaseColor (1,1,1,0.5) with a red held
                // color gives red at half alpha.
                if (Mathf.Approximately(BaseColor.r, 1f)
                    && Mathf.Approximately(BaseColor.g, 1f)
                    && Mathf.Approximately(BaseColor.b, 1f))
                {
                    Color color = ColorHolder.HeldColor;
                    color.a = BaseColor.a;
                    TargetSpriteRenderer.color = color;
                    return;
                }
                TargetSpriteRenderer.color = BaseColor;
            }
        }

        public void SetHitReact()
        {
            if (SelfAnimator)
            {
                SelfAnimator.SetTrigger(HitReactHash);
            }
        }

        public void SetDie()
        {
            if (SelfAnimator)
            {
                SelfAnimator.SetTrigger(DieHash);
            }
        }
    }
}
