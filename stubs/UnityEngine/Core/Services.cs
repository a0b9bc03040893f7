// Stand-in for UnityEngine's static services (Time, SceneManager, Resources, Debug, QualitySettings)
// and the inspector attributes the game puts on its classes and fields.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Simulated time: the host advances frames of EngineHost.FrameTime.</summary>
    public static class Time
    {
        public static float deltaTime => EngineHost.deltaTime;
        public static float fixedDeltaTime => 0.02f;
        public static float realtimeSinceStartup => (float)EngineHost.realtime;
        public static int frameCount => EngineHost.frameCount;

        public static float timeScale
        {
            get => EngineHost.timeScale;
            set => EngineHost.timeScale = value;
        }
    }

    /// <summary>Holds assets the host registers by path; missing art loads as a blank placeholder.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) => registry[path] = asset;

        public static Object Load(string path) => registry.TryGetValue(path, out Object o) ? o : null;

        public static T Load<T>(string path) where T : Object
        {
            Object o = Load(path);
            if (o is T t) return t;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return (T)(object)go.GetComponent(typeof(T));
            if (o == null && (typeof(T) == typeof(Sprite) || typeof(T) == typeof(Material) || typeof(T) == typeof(Font) || typeof(T) == typeof(AudioClip)))
            {
                T blank = (T)Activator.CreateInstance(typeof(T), true);
                blank.name = path;
                return blank;
            }
            return null;
        }

        /// <summary>Every live object of the type, inactive ones and prefabs too, in an array of that element type.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in EngineHost.objects)
            {
                if (go.destroyed) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            foreach (Object o in registry.Values)
                if (o && type.IsInstanceOfType(o) && !found.Contains(o)) found.Add(o);
            Array array = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
            return (Object[])array;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class QualitySettings
    {
        static int level;

        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Replaces the scene with the one the host registered under that name, at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) => EngineHost.pendingScene = sceneName;
    }
}
