/*
 * Jumps an Animation clip to its last frame, applies that pose with Sample and stops, so the end
 * state shows without playback.
 */
namespace Framework.Extensions {
  using UnityEngine;

  public static class AnimationExtensions {
    public static void Finish( this Animation instance, string animation ) {
      instance.Play( animation );
      instance[ animation ].normalizedTime = 1;
      instance.Sample();
      instance.Stop();
    }
  }
}
