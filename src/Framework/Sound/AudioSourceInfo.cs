using UnityEngine;

namespace Framework.Sound
{
    /// <summary>
    /// Stores information about an audiosource to be used with the SoundManager.
    /// </summary>
    public class AudioSourceInfo
    {
		/// <summary>
		/// The audio source.
		/// </summary>
        public AudioSource audioSource;
		
		/// <summary>
		/// The volume the audio source had before being controlled by the SoundManager.
		/// </summary>
		public float originalVolume;
        /// <summary>
        /// Constructs a new audio source info.
        /// </summary>
        public AudioSourceInfo() {}

        /// <summary>
        /// Adjust the volume of the clip by passing the percent to fade to.
        /// </summary>
        /// <param name="volumeAdjustment">The percent of the original volume this source should fade to.</param>
        public void AdjustVolume(float volumeAdjustment)
        {
            // Scales from originalVolume, not the current volume, so repeated calls don't
            // compound: original 0.8 with 0.5 gives 0.4 every time. audioSource must be set first.
            audioSource.volume = originalVolume * volumeAdjustment;
        }
    }
}
