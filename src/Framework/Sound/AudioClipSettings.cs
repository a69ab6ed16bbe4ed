/*
 * Holds per-clip playback settings: values that mirror AudioSource properties, plus custom limits
 * and flags. Constructors copy another settings object, take a snapshot of a live AudioSource, or
 * set only a name and volume. The field initializers are also the values left in place when a
 * constructor returns early on null input.
 */
using UnityEngine;

namespace Framework.Sound
{
    [System.Serializable]
    public class AudioClipSettings
    {
        // ################### Unity Values #####################
        public string audioClipName;
        
        /// <summary>
        /// The Range attributes only limit editing in the Inspector; values assigned in code,
        /// including by the constructors, are not clamped.
        /// </summary>
        [Range(0, 255)]
        public int priority = 128;
        
        [Range(0f, 1f)]
        public float volume = 1.0f;

        [Range(-3f, 3f)]
        public float pitch = 1.0f;

        [Range(0f, 5f)]
        public float dopplerLevel = 0.0f;

        public AudioRolloffMode rolloffMode = AudioRolloffMode.Linear;

        public float minDistance = .1f;
        
        [Range(0f, 1f)]
        public float panLevel = 1f;

        [Range(0f, 360f)]
        public float spread = 0.0f;

        public float maxDistance = 100f;


        // ################### End Unity Values #####################

        public static AudioClipSettings defaultSettings = new AudioClipSettings();

        // ################### Custom Values #####################
        // Custom values not part of the resulting Unity audio source

        public bool loop = false;
        /// <summary>
        /// These counts default to 0 and the AudioSource constructor does not fill them, because
        /// AudioSource has no matching properties.
        /// </summary>
        public int maxSimultaneous = 0;
        public int maxPerFrameWindow = 0;
        public int frameWindow = 0;
        public bool follow = false;

        public AudioClipSettings()
        {
        }

        public AudioClipSettings(AudioClipSettings setting)
        {
            // A null argument leaves every field at its initializer default, the same result as
            // the parameterless constructor.
            if(setting == null) return;

            audioClipName = setting.audioClipName;
            loop = setting.loop;
            maxSimultaneous = setting.maxSimultaneous;
            maxPerFrameWindow = setting.maxPerFrameWindow;
            frameWindow = setting.frameWindow;
            follow = setting.follow;
            priority = setting.priority;
            volume = setting.volume;
            pitch = setting.pitch;
            dopplerLevel = setting.dopplerLevel;
            rolloffMode = setting.rolloffMode;
            minDistance = setting.minDistance;
            panLevel = setting.panLevel;
            spread = setting.spread;
            maxDistance = setting.maxDistance;
        }

        public AudioClipSettings(AudioSource source)
        {
            if(source == null) return;

            // A source with no clip records the literal name "null", which a later name lookup
            // compares like any other name.
            audioClipName = source.clip == null ? "null" : source.clip.name;
            loop = source.loop;
            priority = source.priority;
            volume = source.volume;
            pitch = source.pitch;
            dopplerLevel = source.dopplerLevel;
            rolloffMode = source.rolloffMode;
            minDistance = source.minDistance;
            // panLevel is filled from spatialBlend, where 0 is fully 2D and 1 is fully 3D.
            panLevel = source.spatialBlend;
            spread = source.spread;
            maxDistance = source.maxDistance;    
        }

        public AudioClipSettings(string name, float vol)
        {
            audioClipName = name;
            volume = vol;
        }
    }
}
