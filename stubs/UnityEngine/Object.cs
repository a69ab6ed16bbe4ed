// Stand-in for the game engine (UnityEngine), not the engine: the object model the scripts use,
// written from their calls. See the README.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        /// <summary>
        /// A destroyed object reads as null, as in the engine.
        /// </summary>
        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Only the same reference is equal here, so a destroyed object does not equal null through
        /// Equals in this stub; Unity's Equals treats a destroyed object as equal to null, as the
        /// == operator above does.
        /// </summary>
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, position, rotation);
        }

        /// <summary>
        /// Carried out at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            EngineLoop.QueueDestroy(obj);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var rect = Array.Exists(components, t => typeof(RectTransform).IsAssignableFrom(t));
            Attach(rect ? new RectTransform() : new Transform());
            foreach (var type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
            }
        }

        internal GameObject(bool bare)
        {
        }

        public Transform transform { get { return _transform; } }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (ReferenceEquals(_transform._parent, null) || _transform._parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            var was = activeInHierarchy;
            _activeSelf = value;
            EngineLoop.ActivationChanged(this, was);
        }

        /// <summary>
        /// A plain string comparison in this stub; Unity reports an error when the tag is not
        /// defined in its tag list.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        internal void Attach(Component component)
        {
            component._gameObject = this;
            if (component is Transform t) _transform = t;
            components.Add(component);
            EngineLoop.Register(component);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type) == null) AddComponent(require.m_Type);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (activeInHierarchy && component is MonoBehaviour mb) EngineLoop.Wake(mb);
            return component;
        }

        internal Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t) return t;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var c in components)
            {
                if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>
        /// Depth first from this object; without includeInactive, inactive objects and all below
        /// them are skipped.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (var child in go._transform.children)
            {
                Collect(child.gameObject, includeInactive, found);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }

        public Transform transform { get { return _gameObject._transform; } }

        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return _gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) EngineLoop.EnabledChanged(mb);
            }
        }

        internal bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool signaled;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        [SerializeField]
        private Vector3 m_LocalPosition;
        [SerializeField]
        private Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField]
        private Vector3 m_LocalScale = Vector3.one;

        public Transform parent { get { return _parent; } }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }

        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 position
        {
            get { return _parent ? _parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
            set { m_LocalPosition = _parent ? _parent.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return _parent ? _parent.rotation * m_LocalRotation : m_LocalRotation; }
            set { m_LocalRotation = _parent ? Quaternion.Inverse(_parent.rotation) * value : value; }
        }

        internal Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(LossyScale, point);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(rotation) * (point - position);
            var scale = LossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        private Vector3 LossyScale
        {
            get { return _parent ? Vector3.Scale(_parent.LossyScale, m_LocalScale) : m_LocalScale; }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var wasActive = gameObject.activeInHierarchy;
            var worldPosition = position;
            var worldRotation = rotation;
            if (!ReferenceEquals(_parent, null)) _parent.children.Remove(this);
            _parent = parent;
            if (!ReferenceEquals(parent, null)) parent.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            EngineLoop.ActivationChanged(gameObject, wasActive);
        }

        /// <summary>
        /// Over the live list by index, as the engine walks it: a child unparented inside the loop
        /// moves the next one into its place, which is then skipped.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            for (var i = 0; i < children.Count; i++) yield return children[i];
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Both are plain fields in this stub, with no anchors or layout behind them; in Unity they
        /// are properties worked out from the anchors and the rect.
        /// </summary>
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type;

        public RequireComponent(Type requiredComponent)
        {
            m_Type = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// Both limits are dropped in this stub; Unity's RangeAttribute keeps them in its public
        /// min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        /// <summary>
        /// The item name is dropped in this stub; Unity's ContextMenu keeps it in its menuItem
        /// field.
        /// </summary>
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}

namespace UnityEngine.SceneManagement
{
    internal static class SceneManagementNamespace
    {
    }
}

namespace UnityEngine.Audio
{
    internal static class AudioNamespace
    {
    }
}
