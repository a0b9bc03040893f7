// Stand-in for UnityEngine's Animator, Renderer, Material, ParticleSystem, Camera, Light, AudioSource
// and the art assets (Sprite, Font, AudioClip): plain state, nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Keeps its parameters; clip events added by the host call a method by name after a trigger.</summary>
    public class Animator : Behaviour
    {
        [SerializeField] List<(string trigger, float delay, string method)> clipEvents = new List<(string, float, string)>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly HashSet<string> triggered = new HashSet<string>();

        public float speed = 1;
        public string lastTrigger { get; private set; }

        /// <summary>SetTrigger(trigger) will call methodName on every MonoBehaviour of this object after delay seconds
        /// of scaled time (stretched by 1/speed), as an animation event does.</summary>
        public void AddClipEvent(string trigger, float delay, string methodName) => clipEvents.Add((trigger, delay, methodName));

        public bool HasTriggered(string trigger) => triggered.Contains(trigger);

        public void SetTrigger(string name)
        {
            lastTrigger = name;
            triggered.Add(name);
            parameters[name] = true;
            foreach (var e in clipEvents)
                if (e.trigger == name)
                    EngineHost.Schedule(speed > 0 ? e.delay / speed : e.delay, () => Fire(e.method));
        }

        void Fire(string method)
        {
            if (destroyed || !gameObject.inScene || !isActiveAndEnabled) return;
            foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
                if (!mb.destroyed) EngineHost.Call(mb, method);
        }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
    }

    public class Renderer : Component
    {
        [SerializeField] Material shared;
        bool instanced;

        /// <summary>This renderer's own copy of its material, made on first access.</summary>
        public Material material
        {
            get
            {
                if (!instanced) shared = shared == null ? new Material() : new Material(shared);
                instanced = true;
                return shared;
            }
            set
            {
                shared = value;
                instanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    /// <summary>Alive for main.startLifetimeMultiplier seconds of scaled time after it is made or played.</summary>
    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem system;

            public float startLifetimeMultiplier
            {
                get => system.lifetime;
                set => system.lifetime = value;
            }
        }

        [SerializeField] float lifetime = 1;
        double playTime = EngineHost.time;

        public Color startColor = Color.white;
        public bool enableEmission = true;

        public MainModule main => new MainModule { system = this };

        public bool IsAlive(bool withChildren = true)
        {
            if (EngineHost.time < playTime + lifetime) return true;
            if (withChildren)
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
                    if (p != this && p.IsAlive(false)) return true;
            return false;
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
            {
                p.playTime = EngineHost.time;
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
    }

    public class Light : Behaviour
    {
        public float range = 10;
        public Color color = Color.white;
        public float intensity = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() { }

        public void Stop() { }

        public void PlayOneShot(AudioClip clip) { }
    }

    public class Sprite : Object
    {
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
    }
}
