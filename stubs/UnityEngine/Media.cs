// Stand-in for the game engine (UnityEngine), not the engine: rendering, animation and sound as
// plain data, written from the scripts' calls. See the README.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class Texture2D : Object
    {
        internal readonly Color[] pixels;
        internal int applied;

        public Texture2D(int width, int height)
        {
            this.width = width;
            // Pixels start as the default Color, all channels zero.
            this.height = height;
            pixels = new Color[width * height];
        }

        public int width { get; }
        public int height { get; }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        public void Apply()
        {
            // Apply only counts its calls, so tests can check it happened; the engine uploads the
            // pixels to the graphics card here.
            applied++;
        }
    }

    /// <summary>
    /// A plain orthographic view along the camera's forward.
    /// </summary>
    public class Camera : Behaviour
    {
        internal float orthographicSize = 5f;
        /// <summary>
        /// The aspect is fixed at 16:9 rather than taken from the screen or target texture.
        /// </summary>
        internal float aspect = 16f / 9f;

        /// <summary>
        /// The enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (var camera in EngineLoop.Live<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.gameObject.CompareTag("MainCamera")) return camera;
                }
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            // The view is always orthographic here, whatever the camera's setting, though a new
            // engine camera is perspective. For example, a point 8.89 units to the right of the
            // camera gives x = 8.89 / (2 × 5 × 16/9) + 0.5 ≈ 1.0, the right edge.
            return new Vector3(local.x / (2f * orthographicSize * aspect) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
        }
    }

    public class Animator : Behaviour
    {
        internal readonly List<int> triggers = new List<int>();
        internal readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        internal readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        internal string played;

        public RuntimeAnimatorController runtimeAnimatorController;

        public static int StringToHash(string name)
        {
            // The hash differs from the engine's, so ids computed here match only other ids
            // computed by this stub, never values taken from the engine.
            var hash = 17;
            foreach (var c in name) hash = hash * 31 + c;
            return hash;
        }

        /// <summary>
        /// Triggers, bools and layer weights are only recorded; no state machine reads them or
        /// resets a trigger.
        /// </summary>
        public void SetTrigger(int id) { triggers.Add(id); }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
        public void Play(string stateName) { played = stateName; }
    }

    public class AnimationState
    {
        public float normalizedTime;
        internal float sampledTime = -1f;
        internal bool playing;
    }

    /// <summary>
    /// Clips by name; Sample applies each playing state's pose at its time.
    /// </summary>
    public class Animation : Behaviour
    {
        internal readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                // Any name gets a state on first use, while the engine's indexer gives null for a
                // name with no clip.
                if (!states.TryGetValue(name, out var state)) states[name] = state = new AnimationState();
                return state;
            }
        }

        public bool Play(string animation)
        {
            // Play always succeeds and leaves other playing states running; the engine returns
            // false without a clip of that name and by default stops the other clips on the same
            // layer.
            this[animation].playing = true;
            return true;
        }

        public void Sample()
        {
            foreach (var state in states.Values)
            {
                // Sample only records each playing state's time; no pose is applied to any
                // transform.
                if (state.playing) state.sampledTime = state.normalizedTime;
            }
        }

        public void Stop()
        {
            foreach (var state in states.Values) state.playing = false;
        }
    }

    public sealed class AnimationEvent
    {
        public float floatParameter;
        public int intParameter;
        public string stringParameter;
        public Object objectReferenceParameter;
    }

    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Its time advances while it plays; a clip that does not loop stops at its end.
    /// </summary>
    public class AudioSource : Behaviour
    {
        internal readonly List<(AudioClip, float)> oneShots = new List<(AudioClip, float)>();
        private bool _playing;
        private float _delay;

        [SerializeField] private AudioClip _clip;
        public bool loop;
        public int priority = 128;
        public float volume = 1f;
        public float pitch = 1f;
        public float dopplerLevel = 1f;
        public AudioRolloffMode rolloffMode;
        public float minDistance = 1f;
        public float spatialBlend;
        public float spread;
        public float maxDistance = 500f;

        public float time { get; set; }

        /// <summary>
        /// Another clip stops the source.
        /// </summary>
        public AudioClip clip
        {
            get { return _clip; }
            set
            {
                if (value != _clip) Stop();
                _clip = value;
            }
        }

        public bool isPlaying { get { return _playing; } }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            _playing = clip != null;
            _delay = delay;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            oneShots.Add((clip, volumeScale));
        }

        public void Stop()
        {
            _playing = false;
            time = 0f;
        }

        internal void Advance(float seconds)
        {
            if (!_playing) return;
            _delay -= seconds;
            if (_delay >= 0f) return;
            // Time advances at one second per second whatever the pitch, while the engine's
            // playhead moves faster at a higher pitch. One-shots are only listed and never play or
            // stop.
            time += -_delay;
            _delay = 0f;
            if (time < clip.length) return;
            if (loop) time %= clip.length;
            else Stop();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        internal float crossFadeTarget = 1f;

        public Sprite overrideSprite;
        public float fillAmount = 1f;

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            // Only the target is recorded; there is no fade over the duration and the time-scale
            // flag is ignored.
            crossFadeTarget = alpha;
        }
    }

    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Slider : Behaviour
    {
        public float maxValue = 1f;
        public float value;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>
    /// Invoke calls the listeners as they stood when it began.
    /// </summary>
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        protected void Add(Delegate call) { listeners.Add(call); }
        protected void Remove(Delegate call) { listeners.RemoveAll(l => l.Equals(call)); }
        protected Delegate[] Listeners { get { return listeners.ToArray(); } }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (UnityAction l in Listeners) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in Listeners) l(arg0); }
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> l in Listeners) l(arg0, arg1); }
    }

    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) { foreach (UnityAction<T0, T1, T2, T3> l in Listeners) l(arg0, arg1, arg2, arg3); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system is ignored; the engine's event data keeps it to reach the current input
        /// module and selected object.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        /// <summary>
        /// Calls the functor on each enabled component of the target that is a T.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handled = false;
            foreach (var component in target.GetComponents<Component>())
            {
                if (component is T handler && (!(component is Behaviour b) || b.isActiveAndEnabled))
                {
                    // An exception from the functor propagates to the caller here, while the
                    // engine catches it per handler, logs it and goes on.
                    functor(handler, eventData);
                    handled = true;
                }
            }
            return handled;
        }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
    }

    /// <summary>
    /// Its Update calls its input module's Process each frame.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private StandaloneInputModule _module;

        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }

        protected override void OnEnable()
        {
            current = this;
        }

        protected override void OnDisable()
        {
            if (current == this) current = null;
        }

        private void Update()
        {
            var module = GetComponent<StandaloneInputModule>();
            // The first module that may activate is kept for good; the engine asks its modules
            // each frame and can switch to another.
            if (_module == null && module != null && module.ShouldActivateModule()) _module = module;
            if (_module != null && _module.isActiveAndEnabled) _module.Process();
        }
    }

    public class StandaloneInputModule : UIBehaviour
    {
        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

        public virtual bool ShouldActivateModule()
        {
            return isActiveAndEnabled;
        }

        public virtual void Process()
        {
        }

        protected BaseEventData GetBaseEventData()
        {
            return new BaseEventData(eventSystem);
        }
    }
}
