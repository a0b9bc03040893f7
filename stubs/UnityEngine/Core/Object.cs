// Stand-in for UnityEngine.Object: instance ids, names, Unity's null (a destroyed object equals null),
// and the static Instantiate / Destroy / DontDestroyOnLoad / FindObjectOfType.
using System;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;

        internal int id = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) => objectName = value;

        public int GetInstanceID() => id;

        /// <summary>A shallow copy with its own id (Instantiate of an asset such as a Material).</summary>
        internal Object Copy()
        {
            Object o = (Object)MemberwiseClone();
            o.id = ++nextId;
            o.name = name + "(Clone)";
            return o;
        }

        public override string ToString() => $"{name} ({GetType().Name})";

        static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && IsNull(this);
        public override int GetHashCode() => id;

        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original, null, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)EngineHost.Clone(original, position, rotation, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)EngineHost.Clone(original, position, rotation, parent);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T)EngineHost.Clone(original, null, null, parent);

        /// <summary>Takes effect at the end of the current frame.</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        /// <summary>Takes effect after t seconds of scaled time, at the end of that frame.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            EngineHost.delayedDestroys.Add((obj, EngineHost.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        /// <summary>The first object of type T on an active scene object, or null.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineHost.objects)
            {
                if (go.destroyed || go.isAsset || !go.activeInHierarchy) continue;
                if (go is T t) return t;
                foreach (Component c in go.components)
                    if (c is T tc && !c.destroyed) return tc;
            }
            return null;
        }
    }
}
