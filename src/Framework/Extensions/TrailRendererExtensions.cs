/*
 * Clears a TrailRenderer's current trail by setting its time to zero for one frame inside a
 * coroutine run on the given MonoBehaviour, then putting the saved time back.
 */
using UnityEngine;
using System.Collections;

namespace Framework.Extensions
{
    public static class TrailRendererExtensions
    {
        public static void Reset(this TrailRenderer trail, MonoBehaviour mb)
        {
            if (mb == null)
                return;

            mb.StartCoroutine(ResetTrail(trail));
        }
        private static IEnumerator ResetTrail(TrailRenderer trail)
        {
            if (trail == null)
                yield break;

            float trailTime = trail.time;
            trail.time = 0f;

            // The zero time has to last one frame before the saved value is restored.
            yield return null;

            if (trail != null)
                trail.time = trailTime;
        }
    }
}
