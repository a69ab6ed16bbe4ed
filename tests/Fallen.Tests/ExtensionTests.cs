/*
 * Checks the Framework.Extensions helpers with small, fixed inputs. Each fact builds its own
 * objects and asserts the exact result, including which exception bad input raises. The helpers
 * that depend on frames, such as the trail reset and coroutine halting, are stepped through the
 * engine loop that EngineTest resets for each test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using Framework.Extensions;
using Framework.Sound;
using UnityEngine;
using Xunit;

namespace Fallen.Tests
{
    public class ExtensionTests : EngineTest
    {
        [Flags]
        private enum Flag { A = 1, B = 2, C = 4 }

        /// <summary>
        /// Small is backed by byte. The asserts below expect Has and Is to return false for it, and
        /// Add and Remove to throw ArgumentException.
        /// </summary>
        private enum Small : byte { X = 1 }

        [Serializable]
        private class Box
        {
            public List<int> Items = new List<int> { 1, 2 };
        }

        private class Plain
        {
        }

        [Fact]
        public void ArraysSliceAndGetSafely()
        {
            var numbers = new[] { 0, 1, 2, 3, 4 };
            // A negative end counts back from the end: Slice(1, -1) on five items gives indexes 1
            // to 3. An end of 5, equal to the length, is accepted.
            Assert.Equal(new[] { 1, 2, 3 }, numbers.Slice(1, -1));
            Assert.Equal(new[] { 3, 4 }, numbers.Slice(3, 5));
            // A start after the end raises OverflowException instead of giving an empty array.
            Assert.Throws<OverflowException>(() => numbers.Slice(3, 1));
            Assert.Equal(4, numbers.SafeGet(4));
            // An index one past the end gives the element type's default, 0 here, instead of
            // throwing.
            Assert.Equal(0, numbers.SafeGet(5));
            Assert.False(numbers.IsIndexInBounds(-1));
        }

        [Fact]
        public void FlagsAreTestedAddedAndRemoved()
        {
            var ab = Flag.A | Flag.B;
            Assert.True(ab.Has(Flag.B));
            Assert.False(ab.Has(Flag.C));
            Assert.True(ab.Is(Flag.A | Flag.B));
            // Is(Flag.A) fails for A|B even though A is set, so Is is stricter than Has. Add and
            // Remove return new values and leave ab itself unchanged.
            Assert.False(ab.Is(Flag.A));
            Assert.Equal(Flag.A | Flag.B | Flag.C, ab.Add(Flag.C));
            Assert.Equal(Flag.A, ab.Remove(Flag.B));
            Assert.False(Small.X.Has(Small.X));
            Assert.False(Small.X.Is(Small.X));
            Assert.Throws<ArgumentException>(() => Small.X.Add(Small.X));
            Assert.Throws<ArgumentException>(() => Small.X.Remove(Small.X));
        }

        [Fact]
        public void FormatByNameFillsNamesAndKeepsEscapedBraces()
        {
            // Each placeholder is filled from the anonymous object's property of the same name,
            // and a name used twice is filled both times.
            Assert.Equal("bar and buzz, bar", "{foo} and {fizz}, {foo}".FormatByName(new { foo = "bar", fizz = "buzz" }));
            // A null value is written as nothing. That gives "1 " with the trailing space kept.
            Assert.Equal("1 ", "{a} {b}".FormatByName(new Dictionary<string, object> { ["a"] = 1, ["b"] = null }));
            Assert.Equal("x", "{a}".FormatByName(new Hashtable { ["a"] = "x" }));
            // Doubled braces are literal. "{{foo}}" becomes "{foo}", and "{{{foo}}}" becomes a
            // brace, the filled value and a brace, which is "{bar}".
            Assert.Equal("{foo} {bar}", "{{foo}} {{{foo}}}".FormatByName(new { foo = "bar" }));
            // A lone closing brace raises InvalidOperationException, a name the object lacks
            // raises ArgumentException, and a null format raises ArgumentNullException.
            Assert.Throws<InvalidOperationException>(() => "{foo}}".FormatByName(new { foo = "bar" }));
            Assert.Throws<ArgumentException>(() => "{nope}".FormatByName(new { foo = "bar" }));
            Assert.Throws<ArgumentNullException>(() => ((string)null).FormatByName(new { }));
        }

        [Fact]
        public void StringHelpers()
        {
            // Called through the class name so that the overload taking a StringComparison is
            // used. The ordinal comparison fails on the case difference.
            Assert.True(StringExtensions.Contains("HeLLo", "ell", StringComparison.OrdinalIgnoreCase));
            Assert.False(StringExtensions.Contains("HeLLo", "ell", StringComparison.Ordinal));
            // TrimAfterLast keeps what comes before the last separator and TrimBeforeLast keeps
            // what comes after it. A string with no separator comes back whole.
            Assert.Equal("a/b", "a/b/c".TrimAfterLast('/'));
            Assert.Equal("c", "a/b/c".TrimBeforeLast('/'));
            Assert.Equal("abc", "abc".TrimBeforeLast('/'));
            Assert.True(StringExtensions.IsNullOrWhiteSpace(null));
            Assert.True(StringExtensions.IsNullOrWhiteSpace(" \t"));
            Assert.False(StringExtensions.IsNullOrWhiteSpace(" a "));
        }

        [Fact]
        public void DeepCloneCopiesSerializableGraphsOnly()
        {
            var box = new Box();
            var copy = box.DeepClone();
            // The copy holds a new list with the same items, so the clone reaches below the top
            // object. Plain has no Serializable attribute and raises SerializationException.
            Assert.NotSame(box.Items, copy.Items);
            Assert.Equal(box.Items, copy.Items);
            Assert.Throws<SerializationException>(() => new Plain().DeepClone());
        }

        [Fact]
        public void VectorsFormatWithTheGivenFormat()
        {
            var culture = CultureInfo.CurrentCulture;
            // The invariant culture makes decimals print with a dot. The earlier culture is put
            // back at the end.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // With no format given, three decimals are printed. Only the Vector2 form is wrapped
            // in parentheses.
            Assert.Equal("( 1.500, 2.000 )", new Vector2(1.5f, 2f).ToFormatString());
            Assert.Equal("1.0, 2.0, 3.0", new Vector3(1f, 2f, 3f).ToFormatString("N1"));
            Assert.Equal("1.000, 2.000, 3.000, 4.000", new Vector4(1f, 2f, 3f, 4f).ToFormatString());
            CultureInfo.CurrentCulture = culture;
        }

        [Fact]
        public void EngineObjectHelpers()
        {
            var texture = new Texture2D(2, 3);
            texture.Fill(0.5f, 0.25f, 0f, 1f);
            Assert.All(texture.pixels, p => Assert.Equal(new Color(0.5f, 0.25f, 0f, 1f), p));
            // applied counts Apply calls, and Fill is expected to apply exactly once.
            Assert.Equal(1, texture.applied);
            Assert.Throws<NullReferenceException>(() => ((Texture2D)null).Fill(Color.white));

            var go = new GameObject("Host");
            var animation = go.AddComponent<Animation>();
            animation.Finish("Open");
            Assert.Equal(1f, animation["Open"].sampledTime);
            Assert.False(animation["Open"].playing);

            var host = go.AddComponent<Marker>();
            var trail = go.AddComponent<TrailRenderer>();
            trail.time = 3f;
            // With a null host the time is left alone. With a host the time drops to 0, and the
            // next engine frame brings back the earlier 3.
            trail.Reset(null);
            Assert.Equal(3f, trail.time);
            trail.Reset(host);
            Assert.Equal(0f, trail.time);
            EngineLoop.Frame();
            Assert.Equal(3f, trail.time);

            var found = 0;
            go.AddComponent<Collider>();
            // The callback runs only when the component is there. The Collider adds 1 and the
            // missing CharacterController adds nothing, so found stays 1.
            trail.HasComponent<Collider>(c => found++);
            go.HasComponent<CharacterController>(c => found += 10);
            Assert.Equal(1, found);

            var child = new GameObject("Child");
            child.transform.SetParent(go.transform);
            // The search climbs from the child to the parent, where Marker lives. It gives null
            // when no ancestor has the type.
            Assert.Same(host, child.GetComponentInAncestor<Marker>());
            Assert.Null(child.GetComponentInAncestor<Camera>());

            var ticks = 0;
            // Count ticks once when started and once more on the next frame, making 2. The first
            // halt clears the reference, the second call on a null reference must not throw, and
            // the later run adds no ticks.
            var routine = host.StartCoroutine(Count(() => ticks++));
            EngineLoop.Frame();
            host.HaltCoroutine(ref routine);
            host.HaltCoroutine(ref routine);
            EngineLoop.Run(0.1f);
            Assert.Equal(2, ticks);
            Assert.Null(routine);
        }

        private static IEnumerator Count(Action tick)
        {
            while (true)
            {
                tick();
                yield return null;
            }
        }

        [Fact]
        public void AudioSourcesTakeClipSettingsAndOneWrapper()
        {
            var source = new GameObject("Speaker").AddComponent<AudioSource>();
            var clip = AudioClip.Create("Hit", 100, 1, 100, false);
            source.ApplyClipSettings(clip, new AudioClipSettings { volume = 0.3f, panLevel = 0.2f, loop = true, rolloffMode = AudioRolloffMode.Custom });
            Assert.Same(clip, source.clip);
            // The panLevel setting ends up in spatialBlend, as this assert expects.
            Assert.Equal((0.3f, 0.2f, true, AudioRolloffMode.Custom), (source.volume, source.spatialBlend, source.loop, source.rolloffMode));
            // A null clip leaves the earlier settings in place. ResetClipSettings then clears the
            // clip and sets volume 1, linear rolloff and a minimum distance of 0.1.
            source.ApplyClipSettings(null);
            Assert.Equal(0.3f, source.volume);
            source.ResetClipSettings();
            Assert.Null(source.clip);
            Assert.Equal((1f, AudioRolloffMode.Linear, 0.1f), (source.volume, source.rolloffMode, source.minDistance));

            var wrapper = source.GetWrapper();
            // Each call on the same source returns the same wrapper.
            Assert.Same(wrapper, source.GetWrapper());
        }
    }
}
