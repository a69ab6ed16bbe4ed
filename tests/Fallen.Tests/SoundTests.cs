/*
 * Exercises the Framework.Sound types without a play scene: settings modifiers, settings lookup
 * and snapshots, sound collections, the animation-event listener, and AudioState music playback.
 * Clip creates clips at 100 samples per second, so the sample count sets their length in seconds.
 * Modifier gives every public field of a modifier an object, so only the fields a test sets take
 * effect. Tick steps both the engine frame and the state's Update sixty times per simulated
 * second, and that is how AudioState moves its fades forward and switches from the opening to the
 * loop.
 */
using System;
using System.Linq;
using Framework.Extensions;
using Framework.Sound;
using UnityEngine;
using Xunit;

namespace Fallen.Tests
{
    public class SoundTests : EngineTest
    {
        /// <summary>
        /// The length in samples is seconds times the rate of 100, so Clip("a", 1f) is 100 samples
        /// and lasts one second.
        /// </summary>
        private static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 100), 1, 100, false);

        private static AudioClipSettingsModifier Modifier()
        {
            var modifier = new AudioClipSettingsModifier();
            // Each public field gets a new default-constructed instance, so the fields a test
            // leaves alone still hold an object when Modify reads them.
            foreach (var field in typeof(AudioClipSettingsModifier).GetFields()) field.SetValue(modifier, Activator.CreateInstance(field.FieldType));
            return modifier;
        }

        [Fact]
        public void ModifiersChangeACopyOfTheSettings()
        {
            var modifier = Modifier();
            modifier.volume = new FloatVarModifier { applyModifier = true, value = 0.5f, modification = SetAddSubDivMultTypes.Mult };
            modifier.pitch = new FloatVarModifier { applyModifier = true, value = 1f, modification = SetAddSubDivMultTypes.Add };
            modifier.maxDistance = new FloatVarModifier { applyModifier = true, value = 4f, modification = SetAddSubDivMultTypes.Div };
            // This modifier leaves applyModifier unset, so its value of 9 is expected to have no
            // effect. minDistance stays at 0.1.
            modifier.minDistance = new FloatVarModifier { value = 9f, modification = SetAddSubDivMultTypes.Set };
            modifier.spread = new FloatVarModifier { applyModifier = true, value = 90f, modification = SetAddSubDivMultTypes.Set };
            modifier.dopplerLevel = new FloatVarModifier { applyModifier = true, value = 0.5f, modification = SetAddSubDivMultTypes.Sub };
            modifier.priority = new IntVarModifier { applyModifier = true, value = 28, modification = SetAddSubModTypes.Sub };
            modifier.maxSimultaneous = new IntVarModifier { applyModifier = true, value = 2, modification = SetAddSubModTypes.Add };
            modifier.frameWindow = new IntVarModifier { applyModifier = true, value = 7, modification = SetAddSubModTypes.Set };
            modifier.loop = new BoolVarModifier { applyModifier = true, value = true };
            modifier.rolloffMode = new EnumVarModifier { applyModifier = true, value = 2 };
            var input = new AudioClipSettings("Step", 0.8f) { dopplerLevel = 2f };

            var result = modifier.Modify(input);

            // Traced from the inputs: volume 0.8 × 0.5 = 0.4, pitch 1 + 1 = 2, doppler 2 − 0.5 =
            // 1.5, and spread set to 90. A maxDistance of 25 after dividing by 4 implies a
            // starting value of 100, and a priority of 100 after subtracting 28 implies 128.
            // Rolloff value 2 is AudioRolloffMode.Custom.
            Assert.Equal((0.4f, 2f, 25f, 0.1f, 90f, 1.5f), (result.volume, result.pitch, result.maxDistance, result.minDistance, result.spread, result.dopplerLevel));
            Assert.Equal((100, 2, 7, true, AudioRolloffMode.Custom, "Step"), (result.priority, result.maxSimultaneous, result.frameWindow, result.loop, result.rolloffMode, result.audioClipName));
            // The input still reads 0.8, so Modify works on a copy. A null input gives 0.5, which
            // matches a starting volume of 1 multiplied by 0.5.
            Assert.Equal(0.8f, input.volume);
            Assert.Equal(0.5f, modifier.Modify(null).volume);
        }

        [Fact]
        public void SettingsCopyFindAndSnapshot()
        {
            var settings = ScriptableObject.CreateInstance<AudioClipSettingsObject>();
            var first = new AudioClipSettings("Step", 0.5f) { follow = true, maxSimultaneous = 3 };
            settings.AddClip(first);
            // The copy constructor makes a second entry with the same name and values. After first
            // is removed, Find still returns that copy.
            settings.AddClip(new AudioClipSettings(first));
            // Find matches names without regard to case, and gives null when no entry matches.
            Assert.Same(first, settings.Find("STEP"));
            settings.RemoveClip(first);
            var copy = settings.Find("step");
            Assert.NotSame(first, copy);
            Assert.Equal((true, 3, 0.5f), (copy.follow, copy.maxSimultaneous, copy.volume));
            Assert.Null(settings.Find("Jump"));
            Assert.Equal("Audio/AudioClipSettings", AudioClipSettingsObject.GetDefaultResourcesPath());

            var source = new GameObject("Speaker").AddComponent<AudioSource>();
            source.volume = 0.7f;
            var wrapper = source.GetWrapper();
            // The wrapper takes a snapshot of the source's settings when it is made. Its name
            // reads "null" because there is no clip, and later volume changes do not reach it.
            Assert.Equal("null", wrapper.InitialClipSettings.audioClipName);
            source.volume = 0.2f;
            Assert.Equal(0.7f, wrapper.InitialClipSettings.volume);
            // AdjustVolume scales the stored original volume, not the current one: 0.8 × 0.5 =
            // 0.4.
            new AudioSourceInfo { audioSource = source, originalVolume = 0.8f }.AdjustVolume(0.5f);
            Assert.Equal(0.4f, source.volume);
        }

        [Fact]
        public void SoundCollectionsGoInTurnAndShareTheirModifierCache()
        {
            var clips = new[] { Clip("a", 1f), Clip("b", 1f), Clip("c", 1f) };
            var collection = ScriptableObject.CreateInstance<SoundCollection>();
            collection.ClipWrappers = clips.Select(c => new AudioClipWrapper { clip = c }).ToArray();
            var wrapper = new GameObject("Speaker").AddComponent<AudioSource>().GetWrapper();

            // The calls run in order as string.Concat enumerates them, and three clips wrap round
            // to "abca". Only the fourth call passes a wrapper, and only then are the returned
            // settings the wrapper's initial ones rather than null.
            var order = Enumerable.Range(0, 4).Select(i =>
            {
                collection.GetNextSoundAndSetting(out var clip, out var settings, i == 3 ? wrapper : null);
                Assert.Equal(i == 3 ? wrapper.InitialClipSettings : null, settings);
                return clip.name;
            });
            Assert.Equal("abca", string.Concat(order));

            var modified = collection.ClipWrappers[0];
            modified.applyModifier = true;
            modified.modifier = Modifier();
            modified.modifier.volume = new FloatVarModifier { applyModifier = true, value = 0.25f };
            var other = ScriptableObject.CreateInstance<SoundCollection>();
            other.ClipWrappers = new[] { modified };
            // The modified settings are worked out on first use and then reused. After the value
            // changes to 1, the second call returns the same object, still at volume 0.25.
            other.GetNextSoundAndSetting(out _, out var once, wrapper);
            modified.modifier.volume.value = 1f;
            other.GetNextSoundAndSetting(out _, out var twice, wrapper);
            Assert.Same(once, twice);
            Assert.Equal(0.25f, once.volume);

            collection.Random = true;
            // Random mode still returns one of the three clips. An empty wrapper array gives a
            // null clip instead of throwing.
            collection.GetNextSoundAndSetting(out var any, out _);
            Assert.Contains(any, clips);
            collection.ClipWrappers = new AudioClipWrapper[0];
            collection.GetNextSoundAndSetting(out var none, out _);
            Assert.Null(none);
        }

        [Fact]
        public void SoundEventsPlayOnTheLocalSource()
        {
            var listener = new GameObject("Listener").AddComponent<SoundEventListener>();
            var speaker = new GameObject("Speaker");
            speaker.transform.SetParent(listener.transform);
            var source = speaker.AddComponent<AudioSource>();
            // The speaker is inactive, yet the calls below are expected to play on its source.
            speaker.SetActive(false);
            var hit = Clip("hit", 1f);
            var loop = Clip("loop", 1f);

            listener.PlaySound(hit);
            // The float parameter becomes the volume. With this int the clip plays as a one-shot,
            // just as PlaySound does at volume 1. With int 2 the clip is set on the source and
            // played, and int 1 with no volume raises an exception.
            listener.PlaySoundAdvanced(new AnimationEvent { objectReferenceParameter = hit, floatParameter = 0.5f, intParameter = 7 });
            Assert.Equal(new[] { (hit, 1f), (hit, 0.5f) }, source.oneShots);
            listener.PlaySoundAdvanced(new AnimationEvent { objectReferenceParameter = hit, floatParameter = 0.5f, intParameter = 2 });
            Assert.Equal((hit, true, 0.5f), (source.clip, source.isPlaying, source.volume));
            Assert.Throws<Exception>(() => listener.PlaySoundAdvanced(new AnimationEvent { objectReferenceParameter = hit, intParameter = 1 }));

            EngineLoop.Run(0.25f);
            listener.PlaySoundLoop(loop);
            EngineLoop.Run(0.5f);
            listener.PlaySoundLoopAdvanced(new AnimationEvent { objectReferenceParameter = loop, floatParameter = 0.3f });
            // Asking for the loop that is already playing does not restart it: its time is the 0.5
            // seconds run since it began. After Stop, the same call starts it again at volume 0.3.
            Assert.Equal(0.5f, source.time, 2);
            source.Stop();
            listener.PlaySoundLoopAdvanced(new AnimationEvent { objectReferenceParameter = loop, floatParameter = 0.3f });
            Assert.Equal((loop, true, 0.3f), (source.clip, source.isPlaying, source.volume));

            var collection = ScriptableObject.CreateInstance<SoundCollection>();
            collection.ClipWrappers = new[] { new AudioClipWrapper { clip = loop } };
            listener.PlaySound(collection);
            Assert.Equal(loop, source.oneShots.Last().Item1);
            source.volume = 0.3f;
            source.Stop();
            listener.PlaySoundLoop(collection);
            // The collection's clip loops at volume 1 even though the source was left at 0.3.
            Assert.Equal((loop, true, 1f), (source.clip, source.isPlaying, source.volume));
            // A listener with no AudioSource beneath it is expected to return without throwing.
            new GameObject("Mute").AddComponent<SoundEventListener>().PlaySound(hit);
        }

        private static void Tick(AudioState state, float seconds)
        {
            // Rounding seconds × 60 gives the frame count, for example 30 frames for half a
            // second.
            for (var i = 0; i < Mathf.RoundToInt(seconds * 60f); i++)
            {
                EngineLoop.Frame();
                state.Update();
            }
        }

        [Fact]
        public void TheOpeningFadesInThenGivesWayToTheLoop()
        {
            var state = new AudioState(new GameObject("Music").AddComponent<AudioSource>());
            var sequence = new MusicSequence(Clip("opening", 1f), Clip("loop", 2f));

            state.Start(sequence, 1f, 1f);
            // With these arguments the opening starts at volume 0 and not looping. It reaches
            // about 0.5 after half a second, and by 1.1 seconds the one-second opening has given
            // way to the looping clip at full volume.
            Assert.Equal((AudioState.AudioPlaybackState.PlayingOpening, false, 0f), (state.PlaybackState, state.Source.loop, state.Source.volume));
            Tick(state, 0.5f);
            Assert.Equal(0.5f, state.Source.volume, 1);
            Tick(state, 0.6f);
            Assert.Equal((AudioState.AudioPlaybackState.PlayingLoop, sequence.loop, true, 1f), (state.PlaybackState, state.Source.clip, state.Source.loop, state.Source.volume));

            var time = state.Source.time;
            // Starting the sequence it is already playing keeps the loop's time and start volume.
            state.Start(sequence, 4.5f, 0f, 0f, 1f);
            Assert.Equal(time, state.Source.time, 3);
            Assert.Equal(1f, state.StartVolume);
            state.Stop();
            state.Start(sequence, 4.5f, 0f, 0f, 1f);
            // From a stop, a position of 4.5 skips the one-second opening and wraps in the
            // two-second loop: 4.5 − 1 = 3.5, and 3.5 mod 2 = 1.5. With no opening, 5 mod 2 = 1.
            Assert.Equal((sequence.loop, 1.5f, 0f), (state.Source.clip, state.Source.time, state.StartVolume));
            state.Start(new MusicSequence(null, sequence.loop), 5f, 0f, 0f, 1f);
            Assert.Equal(1f, state.Source.time);
        }

        [Fact]
        public void FadingOutStopsAndCallsBackOnce()
        {
            var state = new AudioState(new GameObject("Music").AddComponent<AudioSource>());
            var completed = 0;
            state.Start(new MusicSequence(null, Clip("loop", 2f)), 0.5f, 0.8f);
            state.PlaybackCompleteCallback = s => completed++;
            Tick(state, 0.6f);

            state.FadeOut(2f);
            Tick(state, 0.5f);
            // The fade is linear from 0.8: halfway through a two-second fade, 0.8 × (1 − 0.5 / 2)
            // = 0.6.
            Assert.Equal(0.6f, state.Source.volume, 1);
            Tick(state, 1.6f);
            Assert.Equal((AudioState.AudioPlaybackState.Stopped, false, null), (state.PlaybackState, state.Source.isPlaying, state.Source.clip));
            state.Stop();
            // Once the fade ends, the state is stopped with no clip. The Stop that follows does
            // not fire the completion callback again, so the count stays 1.
            Assert.Equal(1, completed);
        }

        [Fact]
        public void AnOpeningWithoutLoopTriggersItsFadeOutOnceNearItsEnd()
        {
            var opening = Clip("opening", 2f);
            var triggered = new AudioState(new GameObject("A").AddComponent<AudioSource>());
            var plain = new AudioState(new GameObject("B").AddComponent<AudioSource>());
            var fades = 0;
            triggered.TriggerFadeoutCallback = s => fades++;
            // Both states play the same two-second opening with no loop. The fade-out callback
            // must fire between 1.4 and 1.6 seconds, close to the end of the opening.
            triggered.Start(new MusicSequence(opening, null), 0f, 0.1f, 0.5f, 1f);
            plain.Start(new MusicSequence(opening, null), 0f, 0.1f, 0.5f, 1f);

            Tick(triggered, 1.4f);
            Assert.Equal(0, fades);
            Tick(triggered, 0.2f);
            Assert.True(triggered.IsSelfTriggeredFadeout());
            Tick(plain, 2.5f);
            Tick(triggered, 1f);
            Assert.Equal(1, fades);
            Assert.Equal(AudioState.AudioPlaybackState.PlayingOpening, triggered.PlaybackState);
            // The state without a callback has stopped by 2.5 seconds. The one with a callback is
            // still playing its opening after 2.6 seconds, and its callback has fired once only.
            Assert.Equal(AudioState.AudioPlaybackState.Stopped, plain.PlaybackState);
        }
    }
}
