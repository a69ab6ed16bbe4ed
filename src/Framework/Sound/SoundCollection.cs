/*
 * Picks clips from an asset's list of wrapped clips, either in order or at random, and works out
 * the settings to play each one with. Settings start from an AudioSourceWrapper's initial
 * snapshot. When the wrapper enables its modifier, they pass through it once per pair of wrapper
 * and starting settings. The results are kept in a static cache that every collection shares.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Framework.Sound
{

    [System.Serializable]
    public class AudioClipWrapper
    {
        public AudioClip clip;
        public bool applyModifier = false;
        public AudioClipSettingsModifier modifier;
    }

    public struct AudioClipSettingCacheKey
    {
        public AudioClipWrapper wrapper;
        public AudioClipSettings setting;

        public AudioClipSettingCacheKey(AudioClipWrapper wrapper, AudioClipSettings setting)
        {
            this.wrapper = wrapper;
            this.setting = setting;
        }

        /// <summary>
        /// Both parts are compared by reference, so two settings objects with identical values make
        /// different keys.
        /// </summary>
        public override bool Equals(object ob)
        {
            if (ob is AudioClipSettingCacheKey)
            {
                AudioClipSettingCacheKey key = (AudioClipSettingCacheKey)ob;
                return wrapper == key.wrapper && setting == key.setting;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // A null setting hashes as 0, but wrapper is dereferenced here, so a key with a null
            // wrapper cannot be hashed.
            return wrapper.GetHashCode() ^ (setting == null ? 0 : setting.GetHashCode());
        }

    }

    public class SoundCollection : ScriptableObject 
    {
        public AudioClipWrapper[] ClipWrappers; // maps to AudioClipSettings by name
        public bool Random;

        [System.NonSerialized]
        static Dictionary<AudioClipSettingCacheKey, AudioClipSettings> _resolvedSettingCache = new Dictionary<AudioClipSettingCacheKey, AudioClipSettings>();

        [System.NonSerialized]
        private int _wrapperIndex = 0;

        public AudioClip GetSound( int index)
        {
            return ClipWrappers[index].clip;
        }

        public int GetLength()
        {
            return ClipWrappers.Length;
        }

        public void GetNextSoundAndSetting(out AudioClip clip, out AudioClipSettings settings, AudioSourceWrapper sourceWrapper = null)
        {
            clip = null;
            settings = null;

            AudioClipWrapper wrapper = GetNextWrapper();
            if(wrapper != null)
            {
                // set the clip
                clip = wrapper.clip;
                // the settings to start with are whatever the audiosource is currently
                AudioClipSettings start = null;
                if(sourceWrapper != null) start = sourceWrapper.InitialClipSettings;

                // apply any modifiers if present
                if(wrapper.applyModifier)
                {
                    AudioClipSettingCacheKey key = new AudioClipSettingCacheKey(wrapper, start);
                   
                   // A cache hit returns the same object stored earlier, so a caller that edits
                   // the returned settings changes them for later calls as well. With no
                   // sourceWrapper the key holds a null setting and Modify starts from the
                   // defaults.
                   if(!_resolvedSettingCache.TryGetValue(key, out settings))
                   {
                        settings = wrapper.modifier.Modify(start);
                        _resolvedSettingCache[key] = settings;
                   }
                }
                else
                {
                    // no modifier, relies on the previous setting
                    // or the audio source defaults
                    settings = start;
                }
            }
        }
        
        private AudioClipWrapper GetNextWrapper()
        {
            if(ClipWrappers == null || ClipWrappers.Length == 0) return null;

            AudioClipWrapper wrapper = null;
            if(Random)
            {
                // Range with int arguments excludes the upper bound, so any index from 0 to Length
                // - 1 can be picked, and repeats can occur.
                wrapper = ClipWrappers[UnityEngine.Random.Range(0, ClipWrappers.Length)];
            }
            else
            {
                // Sequential mode cycles through the wrappers: with three of them, successive
                // calls return indices 0, 1, 2, 0. The index lives on the asset instance and is
                // not serialized.
                wrapper = ClipWrappers[_wrapperIndex];

                // increment the index
                _wrapperIndex = (_wrapperIndex + 1) % ClipWrappers.Length;
            }

            return wrapper;
        }
    }
}
