/*
 * Stores a list of clip settings in an asset and looks entries up by clip name, ignoring case.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Sound
{
    public class AudioClipSettingsObject : ScriptableObject
    {
        public const string RESOURCES_PATH = "Assets/Resources"; // require SO to be in resources
        public const string POST_RESOURCES_PATH = "Audio"; // just the path portions needed
        public const string SETTINGS_OBJECT_FILENAME = "AudioClipSettings";

        public List<AudioClipSettings> settings = new List<AudioClipSettings>();

        /// <summary>
        /// Returns "Audio/AudioClipSettings", a path relative to the Resources folder with no file
        /// extension.
        /// </summary>
        public static string GetDefaultResourcesPath()
        {
            return string.Format("{0}/{1}", POST_RESOURCES_PATH, SETTINGS_OBJECT_FILENAME);
        }
        
        /// <summary>
        /// Returns the first match, so when two entries share a name the earlier one wins. An entry
        /// with a null name, or a null argument, throws on ToLower.
        /// </summary>
        public AudioClipSettings Find(string audioClipName)
        {
            foreach(AudioClipSettings setting in settings)
            {
                if(setting.audioClipName.ToLower() == audioClipName.ToLower())
                {  
                    return setting;
                }
            }
            // not found here
            return null;
        }

        public void AddClip(AudioClipSettings setting)
        {
            settings.Add(setting);
        }

        public void RemoveClip(AudioClipSettings setting)
        {
            settings.Remove(setting);
        }
    }
}
