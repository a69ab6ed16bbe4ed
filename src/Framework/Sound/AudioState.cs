using System;
using UnityEngine;

namespace Framework.Sound
{
    /// <summary>
    /// Plays a MusicSequence on one AudioSource: the optional opening once, then the loop
    /// repeating. Volume moves from StartVolume to TargetVolume as Percent goes from 0 to 1.
    /// </summary>
    public class AudioState
    {
        public enum AudioPlaybackState
        {
            Stopped = 0,
            PlayingOpening = 1,
            PlayingLoop = 2,
            Complete = 3
        }

        // mode for how to respond when volume is zero
        // handy mode, nothing internal uses it currently
        public enum ZeroVolumeMode
        {
            None = 0,
            Stop = 1,
            Unload = 2
        }

        public enum FadeState
        {
            FadingOut = -1,
            NotFading = 0,
            FadingIn = 1
        }

        // Public properties

        public MusicSequence Sequence
        {
            get
            {
                return sequence;
            }
            private set
            {
                sequence = value;
            }
        }
        
        public float StartTime { get; private set; }
        
        // fading percentage 
        // 0 = complete fade to the opposite side
        // 1 = done fading to this level
        public float Percent { get; private set; }

        public AudioSource Source { get; private set; }

        public AudioClip Clip { get; private set; }
        public Guid? SequenceGuid { get; private set; }
        public float StartVolume { get; private set; }
        public float TargetVolume { get; private set; }

        public Action<AudioState> TriggerFadeoutCallback { get; set; }
        public Action<AudioState> PlaybackCompleteCallback { get; set; }

        public AudioPlaybackState PlaybackState { get; private set; }

        // Constructor

        public AudioState(AudioSource source)
        {
            this.Source = source;
        }

        // Public methods
        public void Start(MusicSequence sequence, float fadeDuration, float targetVolume, float startDelay = 0f)
        {
            Start(sequence, 0f, fadeDuration, fadeDuration, targetVolume, startDelay);
        }

        public void Start(MusicSequence sequence, float position, float fadeIn, float fadeOut, float targetVolume, float startDelay = 0f, Guid? guid = null)
        {
            // check if the source already holds this music
            float previousSourceTime = Source.time;
            AudioClip previousAudioClip = Source.clip;

            // Percent above zero means the source is still audible, so playback continues from its
            // current point instead of restarting at zero volume.
            if(Sequence.HasSameClips(sequence) && this.Percent > 0)
            {
                // if we're stopping the music just to play it agin (change track), don't restart the volume
                StartVolume = Source.volume;

                // Converts the clip-relative time into a sequence position. The position argument
                // is ignored in this case.
                position = Source.clip == sequence.opening ? Source.time : Source.time + sequence.OpeningLength;
            }
            else
            {
                StartVolume = 0f;
                // Fires any pending playback-complete callback before the new sequence is set.
                this.Stop();
            }


            this.Sequence = sequence;

            // check if this sound loop has an opening
            if(sequence.opening != null)
            {
                // given an absolute position for the sequence
                if(position > sequence.TotalLength)
                {
                    // Wraps only the loop part: opening 10s, loop 30s and position 75 give 15,
                    // i.e. 5s into the loop.
                    position = ((position - sequence.OpeningLength) % sequence.LoopLength) + sequence.OpeningLength;
                }

                PlaybackState = position <= sequence.OpeningLength ? AudioPlaybackState.PlayingOpening : AudioPlaybackState.PlayingLoop;

                Source.clip = position <= sequence.OpeningLength ? sequence.opening : sequence.loop;
                Clip = Source.clip;
                // The opening plays unlooped so SequenceUpdate can see it end and switch to the
                // loop.
                Source.loop = position > sequence.OpeningLength;

                // shift the position to just the length of the current clip
                if(position > sequence.OpeningLength) position -= sequence.OpeningLength;

            }
            else
            {
                // given an absolute position or a position without an opening clip
                if(position > sequence.TotalLength)
                {
                    position %= sequence.TotalLength;
                }

                PlaybackState = AudioPlaybackState.PlayingLoop;
                Source.clip = sequence.loop;
                Clip = sequence.loop;
                Source.loop = true;
            }
            
            this.fadeIn = fadeIn;
            this.fadeOut = fadeOut;
            TargetVolume = targetVolume;
            SequenceGuid = guid;

            // During a start delay elapsed is negative, and Clamp01 keeps Percent at 0, so the
            // fade waits for playback.
            StartTime = Time.time + startDelay;
            Percent = 0;
            fadeDirection = FadeState.FadingIn;
            triggeredExternalFadeout = false;

            Source.volume = StartVolume;
            Source.time = position;

            // this is to see if anything has changed
            // to resume a non playing track
            if(previousSourceTime != Source.time || previousAudioClip != Source.clip || !Source.isPlaying)
            {
                if(startDelay > 0f)
                {
                    Source.PlayDelayed(startDelay);
                }
                else
                {
                    Source.Play();
                }
            }

        }

        public bool IsFadingOut()
        {
            return fadeDirection == FadeState.FadingOut;
        }

        public bool IsFadingIn()
        {
            return fadeDirection == FadeState.FadingIn;
        }

        public bool IsPlaying()
        {
            return PlaybackState == AudioPlaybackState.PlayingLoop || PlaybackState == AudioPlaybackState.PlayingOpening;
        }

        // Will return true if the audio state has triggered the FadeOut state
        public bool IsSelfTriggeredFadeout()
        {
            return triggeredExternalFadeout;
        }

        public void FadeOut()
        {
            FadeOut(this.fadeOut);
        }

        /// <summary>
        /// Runs the fade-in formula backwards: StartVolume is 0, TargetVolume is the current
        /// volume, and Percent falls from 1 to 0. From volume 0.8 over 2s, after 0.5s Percent is
        /// 0.75 and the volume is 0.6.
        /// </summary>
        public void FadeOut(float duration)
        {
            fadeDirection = FadeState.FadingOut;
            StartTime = Time.time;
            fadeIn = duration; // just keep using fadeIn for internal time variables
            StartVolume = 0f;
            TargetVolume = Source.volume;
        }

        /// <summary>
        /// Does nothing when already stopped, so the completion callback fires at most once per
        /// playback. The callback runs before the state is cleared, so it still sees the clip.
        /// </summary>
        public void Stop()
        {
            if(PlaybackState != AudioPlaybackState.Stopped)
            {
                OnPlaybackComplete();
                fadeDirection = FadeState.NotFading;
                Percent = 0;
                Source.volume = 0f;
                Source.Stop();
                PlaybackState = AudioPlaybackState.Stopped;
                Clip = null;
                Source.clip = null;

                // need to clear the sequence so it doesn't get reused
                // this is a struct so this is a one way operation
                // so the reference should be removed
                sequence.Clear();
            }
        }

        // Private
        private FadeState fadeDirection;
        private float fadeIn;
        private float fadeOut;
        private bool triggeredExternalFadeout;
        private MusicSequence sequence;

        private void SequenceUpdate()
        {
            // No loop means that the source is probably not playing and will not
            // have the opportunity to switch from PlayingOpening to PlayingLoop
            // have to detect that the opening clip has stopped playing and switch to loop instead
            if(PlaybackState == AudioPlaybackState.PlayingOpening)
            {
                // isPlaying is also false when the source was stopped or paused elsewhere, and
                // that is handled the same as the opening ending.
                if(!Source.isPlaying)
                {
                    if(Sequence.loop == null)
                    {
                        // only stop if we haven't triggered external loop fading
                        // that stops and plays again
                        // for restarting based on the EndTime
                        // don't allow the source to complete playback
                        // will cause a stop only if there's no loop
                        if(!triggeredExternalFadeout)
                            Stop();
                    }
                    else
                    {
                        PlaybackState = AudioPlaybackState.PlayingLoop;
                        Source.clip = Sequence.loop;
                        Clip = Sequence.loop;
                        Source.loop = true;
                        Source.time = 0f;
                        Source.Play();
                    }
                }

                // because of opening, can't calculate whether fading needs to trigger
                if(Sequence.loop == null && Source.clip != null && (((Source.time + fadeOut) > Source.clip.length) && fadeDirection != FadeState.FadingOut))
                {
                    // Triggers once fadeOut seconds remain in an opening with no loop: a 20s clip
                    // with fadeOut 3 triggers after 17s.
                    OnTriggerFadeOut();
                }
            }
        }

        /// <summary>
        /// Call once per frame. It does nothing after Stop, because Stop clears Clip.
        /// </summary>
        public void Update()
        {
            // nothing to really do here, clean up
            if(Clip == null || Source == null) 
            {
                return;
            }

            SequenceUpdate();

            if(fadeDirection != FadeState.NotFading)
            {
                float elapsed = Time.time - StartTime;

                if(fadeDirection == FadeState.FadingOut)
                {
                    // fadeIn holds the fade-out duration here.
                    Percent = 1f - Mathf.Clamp01(elapsed / fadeIn);

                    if(Percent == 0f)
                    {
                        Stop();
                    }
                }
                else if(fadeDirection == FadeState.FadingIn)
                {
                    Percent = Mathf.Clamp01(elapsed / fadeIn);

                    if(Percent == 1f)
                    {
                        fadeDirection = FadeState.NotFading;
                    }
                }
            }

            // apply the volume
            float range = TargetVolume - StartVolume;
            // Applied every frame, even when not fading. After fade-in Percent stays 1, which
            // holds the volume at TargetVolume. Example: StartVolume 0, TargetVolume 1 and fadeIn
            // 2s give 0.5 after 1s.
            Source.volume = (range) * Percent + StartVolume;
        }

        /// <summary>
        /// The callback fires once and is then cleared. Without a callback triggeredExternalFadeout
        /// stays false, so the end of the opening still stops playback.
        /// </summary>
        private void OnTriggerFadeOut()
        {
            if(TriggerFadeoutCallback != null)
            {
                triggeredExternalFadeout = true;

                TriggerFadeoutCallback(this);
                TriggerFadeoutCallback = null;
            }
        }

        private void OnPlaybackComplete()
        {
            if(PlaybackCompleteCallback != null)
            {
                PlaybackCompleteCallback(this);
                PlaybackCompleteCallback = null;
            }
        }

    }
}
