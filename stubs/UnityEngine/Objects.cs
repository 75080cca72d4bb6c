// Stand-in for Unity (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour and
// SerializeField. The life cycle itself (waking, the frame loop, destroying) is in Engine.cs, and
// Instantiate's copying in Instantiate.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Base of everything the engine owns. A destroyed Object compares equal to null.</summary>
    public class Object
    {
        private string _name = "";
        internal bool destroyed;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => _name;
        internal virtual void SetName(string value) => _name = value;

        private static bool IsNull(Object o) => (object)o == null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object =>
            (T)Cloner.Clone(original, null, false, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Clone(original, null, false, position, rotation);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Cloner.Clone(original, parent, worldPositionStays, null, null);

        /// <summary>Destroys obj at the end of the frame in which <paramref name="t"/> seconds of game
        /// time have passed.</summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.QueueDestroy(obj, t);

        /// <summary>Keeps target's (root) object alive across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.keepOnLoad = true;
        }

        /// <summary>First component of that type on a live object that is active in the hierarchy.</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.all.ToArray())
            {
                if (!go.IsLive || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    }

    /// <summary>Marks a private field that Instantiate copies, as it copies public ones.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefabMark;   // set by Engine.Prefab; children inherit it through IsPrefab
        internal bool keepOnLoad;   // set on a root by DontDestroyOnLoad
        private bool _activeSelf = true;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            Engine.all.Add(this);
            AddComponent(typeof(Transform));
        }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy =>
            _activeSelf && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

        internal bool IsPrefab => prefabMark || (transform.parentT != null && transform.parentT.gameObject.IsPrefab);

        /// <summary>Not destroyed and not a prefab template: part of the running game.</summary>
        internal bool IsLive => !destroyed && !IsPrefab;

        internal void SetActiveRaw(bool value) => _activeSelf = value;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (was == now) return;
            if (now) Engine.WakeTree(this);
            else Engine.SleepTree(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        internal T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return AddTransform(type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (!Engine.Suppressed && IsLive && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        // A GameObject has one Transform; adding a RectTransform replaces a plain one in place.
        private Transform AddTransform(Type type)
        {
            if (transform != null && !type.IsSubclassOf(transform.GetType())) return transform;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.gameObject = this;
            if (transform == null) components.Insert(0, t);
            else
            {
                transform.HandOver(t);
                components[components.IndexOf(transform)] = t;
                transform.destroyed = true;
            }
            transform = t;
            return t;
        }

        /// <summary>Calls the method of that name on every script of this object (not when the object
        /// is inactive); logs an error when no script has it.</summary>
        public void SendMessage(string methodName)
        {
            if (!IsLive || !activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) received |= Engine.Send(mb, methodName);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        /// <summary>First live object, active in the hierarchy, with that tag.</summary>
        public static GameObject FindWithTag(string tag) =>
            Engine.all.FirstOrDefault(g => g.IsLive && g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        // Life-cycle state, kept by Engine; never copied by Instantiate.
        internal bool awoken;        // Awake done
        internal bool enabledState;  // OnEnable done and no OnDisable since: active and enabled
        internal bool started;       // Start done

        public Transform transform => gameObject.transform;

        internal override string GetName() => gameObject?.name;
        internal override void SetName(string value) => gameObject.name = value;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Hooks for the life cycle; MonoBehaviour turns them into script messages.
        internal virtual bool EnabledFlag => true;
        internal virtual void OnWake() { }
        internal virtual void OnBecameEnabled() { }
        internal virtual void OnBecameDisabled() { }
        internal virtual void OnDestroyed() { }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        internal void SetEnabledRaw(bool value) => _enabled = value;
        internal override bool EnabledFlag => _enabled;
    }

    /// <summary>Base of the game's scripts. Messages (Awake, OnEnable, Start, Update, FixedUpdate,
    /// OnDisable, OnDestroy, OnTrigger*/OnCollision*) are found by name, private ones too.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal override void OnWake() => Engine.Send(this, "Awake");
        internal override void OnBecameEnabled() => Engine.Send(this, "OnEnable");
        internal override void OnBecameDisabled() => Engine.Send(this, "OnDisable");
        internal override void OnDestroyed() => Engine.Send(this, "OnDestroy");

        /// <summary>Runs the routine at once up to its first yield; logs an error and returns null
        /// when this object is inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        /// <summary>Calls the method of that name (no parameters) after time seconds of game time.
        /// On a destroyed behaviour it throws, as the engine's calls on a destroyed object do.</summary>
        public void Invoke(string methodName, float time)
        {
            if (destroyed) throw new NullReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
            Engine.QueueInvoke(this, methodName, time);
        }

        public static void print(object message) => Debug.Log(message);
    }
}
