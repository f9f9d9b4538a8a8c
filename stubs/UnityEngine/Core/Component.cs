// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine, not rebuilt).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObject_;
        internal bool awoken;

        public GameObject gameObject => gameObject_;

        public Transform transform => gameObject_?.transform;

        public override string name
        {
            get => gameObject_ != null ? gameObject_.name : base.name;
            set
            {
                if (gameObject_ != null) gameObject_.name = value;
            }
        }

        public string tag
        {
            get => gameObject_.tag;
            set => gameObject_.tag = value;
        }

        public bool CompareTag(string value) => gameObject_.CompareTag(value);

        public T GetComponent<T>() => gameObject_.GetComponent<T>();

        public Component GetComponent(Type type) => gameObject_.GetComponent(type);

        public T[] GetComponents<T>() => gameObject_.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject_.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject_.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => gameObject_.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledRaw = true;

        public bool enabled
        {
            get => enabledRaw;
            set
            {
                if (enabledRaw == value) return;
                enabledRaw = value;
                if (gameObject_ == null || !gameObject_.activeInHierarchy || !awoken) return;
                EngineLoop.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => enabledRaw && gameObject_ != null && gameObject_.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public static void print(object message) => Debug.Log(message);
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float waitUntil;
        internal int startFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class ScriptableObject : Object
    {
    }
}
