// Stand-in for UnityEngine.GameObject (Unity engine, not rebuilt): components, activation, tags and layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps components in one list with the object's own Transform first, and routes activation,
    /// new components and lookups through the engine loop and the transform tree.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool dontDestroyOnLoad;
        private Transform transform_;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var type in components) AddComponent(type);
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            transform_ = new Transform();
            Attach(transform_);
            if (register) EngineLoop.Register(this);
        }

        public Transform transform => transform_;

        public GameObject gameObject => this;

        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws for a tag not defined
        /// in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => activeSelf_;

        public bool activeInHierarchy => !destroyed && activeSelf_ && (transform_.parent == null || transform_.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Always the active scene in this stub, where Unity gives the scene the object belongs to.
        /// </summary>
        public SceneManagement.Scene scene => SceneManagement.SceneManager.GetActiveScene();

        public bool CompareTag(string value) => tag == value;

        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            bool was = activeInHierarchy;
            activeSelf_ = value;
            bool now = activeInHierarchy;
            if (!was && now) Activate();
            else if (was && !now) EngineLoop.Deactivate(this);
        }

        internal void Activate()
        {
            if (activeInHierarchy) EngineLoop.Activate(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject_ = this;
            components.Add(c);
        }

        internal void ReplaceTransform(Transform t)
        {
            components[components.IndexOf(transform_)] = t;
            t.gameObject_ = this;
            transform_ = t;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (!(transform_ is RectTransform))
                {
                    var rect = new RectTransform();
                    rect.TakeOver(transform_);
                    ReplaceTransform(rect);
                }
                return transform_;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy) EngineLoop.Awaken(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            result.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, result);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform_; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>
        /// Only whole names match here, unlike Unity, which also takes a path with slashes such as
        /// "Parent/Child".
        /// </summary>
        public static GameObject Find(string name) =>
            EngineLoop.AllObjects().FirstOrDefault(o => o.activeInHierarchy && o.name == name);
    }
}
