/*
 * Gives each test class a clean engine: the constructor resets the engine loop and the Marker wake
 * count, then sends console output into a private log that Log reads back, and Dispose puts the
 * earlier writer back. The scene helpers run in a set order: Load activates the scene and runs one
 * frame, and Started then presses start and runs another. Walk, Press and Asleep drive input and
 * build components that never wake. The assembly attribute turns off parallel runs because the
 * loop, the input axes and the console are shared by the whole process.
 */
using System;
using System.IO;
using CoreGame;
using Fallen.Entities;
using Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fallen.Tests
{
    /// <summary>
    /// The scene pieces the tests share: a fresh engine per test, its log, the example's scene,
    /// a bare game and components that have not woken.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        /// <summary>
        /// The writer that was in place before the test. Dispose restores it; otherwise later tests
        /// would keep writing into this instance's log.
        /// </summary>
        private readonly TextWriter _console = Console.Out;
        private readonly StringWriter _log = new StringWriter();
        private GameObject _holder;

        protected EngineTest()
        {
            EngineLoop.Reset();
            Marker.Woken = 0;
            Console.SetOut(_log);
        }

        public void Dispose()
        {
            Console.SetOut(_console);
        }

        protected string Log => _log.ToString();

        protected static PlayScene Load()
        {
            var scene = PlayScene.Build();
            scene.Root.SetActive(true);
            EngineLoop.Frame();
            return scene;
        }

        protected static PlayScene Started()
        {
            var scene = Load();
            scene.Hud.StartPress();
            EngineLoop.Frame();
            return scene;
        }

        protected static void Walk(float h, float v, float seconds)
        {
            UnityEngine.Input.SetAxis("Horizontal", h);
            UnityEngine.Input.SetAxis("Vertical", v);
            // The axes hold their values for every frame of the run. They are then set back to
            // zero so later frames see no leftover movement.
            EngineLoop.Run(seconds);
            UnityEngine.Input.SetAxis("Horizontal", 0f);
            UnityEngine.Input.SetAxis("Vertical", 0f);
        }

        protected static void Press(string button)
        {
            UnityEngine.Input.PressButton(button);
            EngineLoop.Frame();
        }

        protected static Game BareGame()
        {
            return new GameObject("Game").AddComponent<Game>();
        }

        /// <summary>
        /// A component under an inactive holder, so it has not woken.
        /// </summary>
        protected T Asleep<T>() where T : Component
        {
            // The holder is made once per test instance and stays inactive, so every component
            // made by Asleep sits under it.
            if (_holder == null)
            {
                _holder = new GameObject("Holder");
                _holder.SetActive(false);
            }
            var go = new GameObject(typeof(T).Name);
            go.transform.SetParent(_holder.transform, false);
            return go.AddComponent<T>();
        }

        protected static Entity Player(PlayScene scene) => scene.Input.Player;

        protected static Entity Enemy(PlayScene scene) => scene.Enemy.GetComponent<Entity>();
    }

    /// <summary>
    /// Counts the copies that wake.
    /// </summary>
    public class Marker : MonoBehaviour
    {
        public static int Woken;

        private void Awake() => Woken++;
    }
}
