/*
 * Gives a component lazy access to the AudioSource on the same GameObject, and to a settings
 * snapshot taken from that source the first time the snapshot is requested.
 */
using UnityEngine;

namespace Framework.Sound
{
    public class AudioSourceWrapper : MonoBehaviour
    {
        protected AudioSource cachedAudioSource = null;
        protected AudioClipSettings initialClipSettings = null;

        public AudioSource CachedAudioSource
        {
            get
            {
                // The lookup runs again on every access for as long as no AudioSource is found.
                if(cachedAudioSource == null) cachedAudioSource = GetComponent<AudioSource>();
                return cachedAudioSource;
            }
            protected set
            {
                cachedAudioSource = value;
            }
        }

        public AudioClipSettings InitialClipSettings
        {
            get
            {
                // might not be initialized yet, if it is needed this instance
                if(initialClipSettings == null && CachedAudioSource != null)
                {
                    // The snapshot is taken only once, so later changes to the source do not show
                    // up unless a subclass assigns a new value.
                    initialClipSettings = new AudioClipSettings(CachedAudioSource);
                }
                return initialClipSettings;
            }
            protected set
            {
                initialClipSettings = value;
            }
        }
    }
}
