/*
 * Plays an AudioClip or the next pick from a SoundCollection on the GameObject's first child
 * AudioSource, either from direct calls or from AnimationEvent parameters. Instance methods
 * forward to static PlaySound, which resolves the clip and its settings and hands them to
 * ExecutePlay; ExecutePlay plays the clip as a one-shot or as the source's main clip.
 * PlaySoundIfStopped takes a separate path that restarts the main clip only when needed. The
 * AudioSource and its wrapper are looked up lazily and cached in fields that every call reuses.
 */
using UnityEngine;
using UnityEngine.Audio;
using Framework.Extensions;
using System;

namespace Framework.Sound {

    public interface IAudioEnabledObject {
        AudioSource CachedAudioSource { get; }
        AudioSourceWrapper CachedAudioSourceWrapper { get; }
    }

    public enum SoundEventPlayStyle {
        PlayOnLocalSourceOneShot,
        PlayOnSoundManager,
        PlayOnLocalSourceMain
    }

    public class SoundEventListener : MonoBehaviour, IAudioEnabledObject {
        protected AudioSource cachedAudioSource;
        protected AudioSourceWrapper cachedAudioSourceWrapper;
        public AudioSource CachedAudioSource {
            get {
                // The search includes inactive children. An empty result caches null, so the
                // search runs again on each access until a source exists.
                if(cachedAudioSource == null) {
                    AudioSource[] a = gameObject.GetComponentsInChildren<AudioSource>(true);
                    cachedAudioSource = a.Length > 0 ? a[0] : null;
                }
                return cachedAudioSource;
            }
        }
        public AudioSourceWrapper CachedAudioSourceWrapper {
            get {
                // Stays null while no AudioSource is found; once built from the source through
                // GetWrapper, it is reused.
                if (cachedAudioSourceWrapper == null) {
                    AudioSource s = CachedAudioSource;
                    if (s != null) {
                        cachedAudioSourceWrapper = s.GetWrapper();
                    }
                }
                return cachedAudioSourceWrapper;
            }
        }

        public virtual void PlaySound(UnityEngine.Object obj) {
            // Uses full volume, a one-shot on the local source and no reparent path.
            PlaySound(gameObject, this, obj, 1.0f, SoundEventPlayStyle.PlayOnLocalSourceOneShot, string.Empty);
        }

        public void PlaySoundAdvanced(AnimationEvent ae) {
            // Maps the event fields: the object is the clip or collection, the float is the
            // volume, the int is the play style and the string is the reparent path.
            PlaySound(gameObject, this, ae.objectReferenceParameter, ae.floatParameter, ae.intParameter, ae.stringParameter);
        }

        public void PlaySoundLoop(UnityEngine.Object obj) {
            // Volume 0 keeps the source's own volume, because PlaySoundIfStopped overrides volume
            // only when it is above zero.
            PlaySoundIfStopped(gameObject, this, obj, 0.0f);
        }

        public void PlaySoundLoopAdvanced(AnimationEvent ae) {
            PlaySoundIfStopped(gameObject, this, ae.objectReferenceParameter, ae.floatParameter);
        }

        public static void PlaySound(GameObject go, IAudioEnabledObject audioObject, UnityEngine.Object obj, float volume, int playStyleInt, string reparentPath) {
            SoundEventPlayStyle playStyle = SoundEventPlayStyle.PlayOnLocalSourceOneShot;
            // Ints outside the enum fall back to one-shot; for example, 2 selects
            // PlayOnLocalSourceMain, while 7 gives PlayOnLocalSourceOneShot.
            if (Enum.IsDefined(typeof(SoundEventPlayStyle), playStyleInt)) {
                playStyle = (SoundEventPlayStyle)playStyleInt;
            }
            PlaySound(go, audioObject, obj, volume, playStyle, reparentPath);
        }

        public static void PlaySound(GameObject go, IAudioEnabledObject audioObject, UnityEngine.Object obj, float volume, SoundEventPlayStyle style, string reparentPath) {
            AudioClip c = obj as AudioClip;
            AudioClipSettings s = null;
            AudioSource source = null;
            AudioSourceWrapper audioSourceWrapper = audioObject.CachedAudioSourceWrapper;
            // The manager style drops the wrapper, so a collection picks its clip without the
            // local source's context, and source stays null.
            if(style == SoundEventPlayStyle.PlayOnSoundManager) {
                audioSourceWrapper = null;
            }
            else {
                source = audioObject.CachedAudioSource;
            }
            // An object that is not a clip is tried as a SoundCollection; anything else leaves the
            // clip null, so the local styles return without playing.
            if(c == null) {
                SoundCollection col = obj as SoundCollection;
                if(col != null) {
                    col.GetNextSoundAndSetting(out c, out s, audioSourceWrapper);
                }
            }
            else if(audioSourceWrapper != null) {
                // A plain clip takes the initial settings held by the wrapper.
                s = audioSourceWrapper.InitialClipSettings;
            }
            ExecutePlay(go, source, volume, style, c, s, reparentPath);
        }

        private static void ExecutePlay(GameObject go, AudioSource source, float volume, SoundEventPlayStyle style, AudioClip clip, AudioClipSettings settings, string reparentPath) {
            // The local styles need a source; without one, the call ends silently before anything
            // is applied.
            if(source == null) {
                if(style == SoundEventPlayStyle.PlayOnLocalSourceOneShot || style == SoundEventPlayStyle.PlayOnLocalSourceMain) {
                    return;
                }
            }
            if (style == SoundEventPlayStyle.PlayOnSoundManager) {
                throw new Exception("SoundManager not ported");
            }
            else {
                if(clip == null) {
                    return;
                }
                // One-shot applies only the settings and leaves source.clip as it was; volume acts
                // as the PlayOneShot scale.
                if(style == SoundEventPlayStyle.PlayOnLocalSourceOneShot) {
                    source.ApplyClipSettings(settings);
                    source.PlayOneShot(clip, volume);
                }
                else if(style == SoundEventPlayStyle.PlayOnLocalSourceMain) {
                    // Main style puts the clip and settings on the source and restarts it; a
                    // volume of 0 or less keeps whatever volume the source has after the settings
                    // are applied.
                    source.ApplyClipSettings(clip, settings);
                    if(volume > 0.0f) {
                        source.volume = volume;
                    }
                    source.Play();
                }
                else if (style == SoundEventPlayStyle.PlayOnSoundManager) {
                    throw new Exception("SoundManager not ported");
                }
            }
        }

        public static void PlaySoundIfStopped(GameObject go, IAudioEnabledObject audioObject, UnityEngine.Object obj, float volume) {
            AudioSource source = audioObject.CachedAudioSource;
            if (source != null) {
                // The initial settings apply to a plain clip; a collection replaces them with the
                // settings of its own pick.
                AudioClipSettings s = audioObject.CachedAudioSourceWrapper.InitialClipSettings;
                AudioClip c = obj as AudioClip;
                if(c == null) { // Check if SoundCollection
                    SoundCollection col = obj as SoundCollection;
                    if(col != null) {
                        col.GetNextSoundAndSetting(out c, out s, audioObject.CachedAudioSourceWrapper);
                    }
                }
                if(c != null) {
                    // Replays only when the clip differs or playback has stopped. For example,
                    // repeated calls with the clip that is already playing leave it running
                    // instead of restarting it.
                    if(source.clip != c || !source.isPlaying) {
                        source.ApplyClipSettings(c, s);
                        if (volume > 0.0f) {
                            source.volume = volume;
                        }
                        source.Play();
                    }
                }
            }
        }
    }

}
