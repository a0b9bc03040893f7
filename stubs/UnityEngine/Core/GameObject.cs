// Stand-in for UnityEngine.GameObject: components, tag, layer, active state and tag lookup.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps components, tag, layer and active state as plain fields, and hands activation changes
    /// and added behaviours to the engine host, which runs their lifecycle messages.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool dontDestroy;
        bool active = true;

        /// <summary>
        /// This stub accepts any string as a tag, and CompareTag is plain equality, while Unity
        /// throws or logs an error for a tag that is not defined.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            isAsset = EngineHost.creatingAsset;
            EngineHost.objects.Add(this);
            AddComponent(typeof(Transform));
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal bool inScene => !destroyed && !isAsset;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) EngineHost.RefreshTree(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            return AddOwn(type);
        }

        /// <summary>AddComponent without [RequireComponent] (cloning copies the required ones itself).</summary>
        internal Component AddOwn(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type) && transform != null)
            {
                if (type.IsInstanceOfType(transform)) return transform;
                return transform.ReplaceWith(type);
            }
            EngineHost.constructingOwner = this;
            Component c = (Component)Activator.CreateInstance(type, true);
            EngineHost.constructingOwner = null;
            c.gameObject = this;
            components.Add(c);
            if (c is Transform t) transform = t;
            if (c is MonoBehaviour mb)
            {
                EngineHost.behaviours.Add(mb);
                EngineHost.Refresh(mb);
            }
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T[] GetComponents<T>() => Collect<T>(false, false).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            List<T> list = Collect<T>(true, includeInactive);
            return list.Count > 0 ? list[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect<T>(true, includeInactive).ToArray();

        List<T> Collect<T>(bool children, bool includeInactive, List<T> list = null)
        {
            list ??= new List<T>();
            if (children && !includeInactive && !activeInHierarchy) return list;
            foreach (Component c in components)
                if (!c.destroyed && c is T t) list.Add(t);
            if (children)
                foreach (Transform child in transform.children)
                    child.gameObject.Collect(true, includeInactive, list);
            return list;
        }

        /// <summary>An active scene object with that tag, or null.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // This stub gives null for a tag that is not defined, unlike Unity, which throws.
            foreach (GameObject go in EngineHost.objects)
                if (go.inScene && go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }
}
