/*
 * Copies a clip and playback settings from an AudioClipSettings onto an AudioSource. It also finds
 * or adds an AudioSourceWrapper on the source's GameObject.
 */
namespace Framework.Extensions {
  using Sound;
  using UnityEngine;

  public static class AudioSourceExtensions {
    public static void ApplyClipSettings( this AudioSource instance, AudioClip clip,
                                          AudioClipSettings settings ) {
      // The clip is assigned even when settings is null, because only the inner overload checks
      // for null.
      instance.clip = clip;
      instance.ApplyClipSettings( settings );
    }

    public static void ResetClipSettings( this AudioSource instance ) {
      // Clears the clip and restores the default settings in one call.
      instance.ApplyClipSettings( null, AudioClipSettings.defaultSettings );
    }

    public static void ApplyClipSettings( this AudioSource instance, AudioClipSettings settings ) {
      // A null settings leaves all of the source's current values unchanged.
      if ( settings == null ) return;

      instance.loop = settings.loop;
      instance.priority = settings.priority;
      instance.volume = settings.volume;
      instance.pitch = settings.pitch;
      instance.dopplerLevel = settings.dopplerLevel;
      instance.rolloffMode = settings.rolloffMode;
      instance.minDistance = settings.minDistance;
      // The settings' panLevel drives spatialBlend.
      instance.spatialBlend = settings.panLevel;
      instance.spread = settings.spread;
      instance.maxDistance = settings.maxDistance;
    }

    public static AudioSourceWrapper GetWrapper( this AudioSource instance ) {
      // Gets or adds the wrapper, so repeated calls reuse one wrapper per GameObject.
      var wrapper = instance.GetComponent< AudioSourceWrapper >();
      if ( wrapper == null ) {
        wrapper = instance.gameObject.AddComponent< AudioSourceWrapper >();
      }
      return wrapper;
    }
  }
}
