// Stand-in for the game engine (UnityEngine), not the engine: its frame loop, messages,
// coroutines and clones, written from the scripts' calls. See the README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in's own entry, the engine's loop: the host (example, tests) ticks frames here.
    /// </summary>
    public static class EngineLoop
    {
        private static readonly List<Component> live = new List<Component>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static int frameCount;

        /// <summary>
        /// One frame: destroys asked for between frames, time, Start, trigger messages, Update,
        /// audio, coroutines, then destroys.
        /// </summary>
        public static void Frame()
        {
            // Each frame advances time by a fixed 1/60 second, whatever the real time taken; the
            // engine's Time.deltaTime is the measured frame time.
            const float deltaTime = 1f / 60f;
            CarryOutDestroys();
            frameCount++;
            Time.Advance(deltaTime);
            Input.NextFrame();
            foreach (var mb in Behaviours())
            {
                if (!mb.started && mb.signaled)
                {
                    mb.started = true;
                    // Start is called here and its return value is dropped, so a Start declared as
                    // IEnumerator never runs as a coroutine in this stub, while the engine starts
                    // it as one.
                    Send(mb, "Start");
                }
            }
            Physics.SendTriggers();
            foreach (var mb in Behaviours())
            {
                if (mb.started && mb.signaled) Send(mb, "Update");
            }
            foreach (var source in Live<AudioSource>()) source.Advance(deltaTime);
            ResumeCoroutines();
            CarryOutDestroys();
        }

        /// <summary>
        /// Frames at 60 a second for the given seconds.
        /// </summary>
        public static void Run(float seconds)
        {
            for (var i = 0; i < Mathf.RoundToInt(seconds * 60f); i++) Frame();
        }

        /// <summary>
        /// A fresh engine: every object is gone without messages, time and input start again.
        /// </summary>
        public static void Reset()
        {
            foreach (var c in live)
            {
                c.destroyed = true;
                c.gameObject.destroyed = true;
            }
            live.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Physics.Clear();
            Input.Clear();
            Time.Clear();
            EventSystems.EventSystem.current = null;
        }

        internal static void Register(Component component)
        {
            live.Add(component);
        }

        internal static IEnumerable<T> Live<T>()
        {
            foreach (var c in live.ToArray())
            {
                if (c is T t && !c.destroyed) yield return t;
            }
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Live<MonoBehaviour>();
        }

        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            if (mb.destroyed) return;
            var method = FindMessage(mb.GetType(), message, args.Length);
            if (method == null) return;
            try
            {
                method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        /// <summary>
        /// Found by name at any access level, private ones of base classes included.
        /// </summary>
        private static MethodInfo FindMessage(Type type, string message, int argc)
        {
            if (messages.TryGetValue((type, message), out var found)) return found;
            var parameters = argc == 0 ? Type.EmptyTypes : new[] { typeof(Collider) };
            for (var t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, parameters, null);
            }
            return messages[(type, message)] = found;
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                // Awake declared as IEnumerator is likewise invoked and its result dropped, not
                // run as a coroutine.
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.signaled && mb.gameObject.activeInHierarchy)
            {
                mb.signaled = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (go.activeInHierarchy && !wasActive) Activate(go);
            else if (!go.activeInHierarchy && wasActive) Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && go.activeInHierarchy) Wake(mb);
            }
            foreach (var child in go._transform.children.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) Disable(mb);
            }
            foreach (var child in go._transform.children.ToArray())
            {
                Deactivate(child.gameObject);
            }
        }

        /// <summary>
        /// Deactivation and destroy end the behaviour's coroutines; a plain disable does not.
        /// </summary>
        private static void Disable(MonoBehaviour mb)
        {
            coroutines.ForEach(c => c.done |= c.owner == mb);
            SendOnDisable(mb);
        }

        private static void SendOnDisable(MonoBehaviour mb)
        {
            if (mb.signaled)
            {
                mb.signaled = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Wake(mb);
            else SendOnDisable(mb);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner, routine = routine };
            Step(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Waiting coroutines resume in the order they yielded.
        /// </summary>
        private static void Step(Coroutine c)
        {
            coroutines.Remove(c);
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                c.done = true;
                return;
            }
            c.current = c.routine.Current;
            c.frame = frameCount;
            if (!c.done) coroutines.Add(c);
            if (c.current is WaitForSeconds wait) c.resumeAt = Time.time + wait.seconds;
        }

        private static void ResumeCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.frame == frameCount) continue;
                var waiting = c.current is WaitForSeconds ? Time.time < c.resumeAt
                    : c.current is Coroutine inner && !inner.done;
                if (!waiting) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null)) destroyQueue.Add(obj);
        }

        private static void CarryOutDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj.destroyed) continue;
                if (obj is GameObject go)
                {
                    if (go.activeInHierarchy) Deactivate(go);
                    var parent = go._transform._parent;
                    if (!ReferenceEquals(parent, null)) parent.children.Remove(go._transform);
                    DestroyTree(go);
                }
                else if (obj is Component component)
                {
                    DestroyComponent(component);
                    component.gameObject.components.Remove(component);
                }
                else
                {
                    obj.destroyed = true;
                }
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray()) DestroyComponent(c);
            foreach (var child in go._transform.children.ToArray()) DestroyTree(child.gameObject);
            go.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            c.destroyed = true;
            live.Remove(c);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object current;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }

    /// <summary>
    /// Copies a hierarchy the way the engine's serializer does.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new NotSupportedException("Instantiate of " + original);
            foreach (var r in source.GetComponentsInChildren<ISerializationCallbackReceiver>(true)) r.OnBeforeSerialize();

            var map = new Dictionary<Object, Object>();
            var root = CloneTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            }
            foreach (var r in root.GetComponentsInChildren<ISerializationCallbackReceiver>(true)) r.OnAfterDeserialize();

            root.name = source.name + "(Clone)";
            root._transform.localPosition = position ?? source._transform.position;
            root._transform.localRotation = position.HasValue ? rotation : source._transform.rotation;
            root._activeSelf = source._activeSelf;
            EngineLoop.Activate(root);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(true) { name = source.name, tag = source.tag, layer = source.layer, _activeSelf = false };
            map[source] = go;
            foreach (var c in source.components)
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(clone);
                map[c] = clone;
            }
            foreach (var child in source._transform.children)
            {
                var childClone = CloneTree(child.gameObject, map);
                childClone._activeSelf = child.gameObject._activeSelf;
                childClone._transform._parent = go._transform;
                go._transform.children.Add(childClone._transform);
            }
            return go;
        }

        private static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.IsNotSerialized || field.IsInitOnly) continue;
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
                    if (Convert(field.GetValue(source), field.FieldType, map, out var value)) field.SetValue(target, value);
                }
            }
        }

        private static bool Convert(object value, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            // A UnityEvent field is left as the clone's own constructor made it, so persistent
            // listeners set on the original are not carried over, unlike the engine's Instantiate,
            // which copies them with the rest of the serialized data.
            if (typeof(Events.UnityEventBase).IsAssignableFrom(type)) return false;
            if (type.IsValueType || type == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (value != null && map.TryGetValue((Object)value, out var mapped)) result = mapped;
                return true;
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                if (value == null || !Convert(null, element, map, out _)) return value == null;
                var items = new List<object>();
                foreach (var item in (IEnumerable)value)
                {
                    Convert(item, element, map, out var copy);
                    items.Add(copy);
                }
                var list = type.IsArray ? (IList)Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                for (var i = 0; i < items.Count; i++)
                {
                    if (type.IsArray) list[i] = items[i];
                    else list.Add(items[i]);
                }
                result = list;
                return true;
            }
            if (type.IsClass && type.IsSerializable && type.Namespace?.StartsWith("System") != true)
            {
                if (value == null) return true;
                result = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, result, value.GetType(), map);
                return true;
            }
            return false;
        }
    }
}
