// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour: the owner object, component lookup,
// enabled state, coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        protected Component() { gameObject = EngineHost.constructingOwner; }

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        internal override string GetName() => gameObject?.name;
        internal override void SetName(string value) => gameObject.name = value;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb) EngineHost.Refresh(mb);
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabledCalled, started;

        /// <summary>Runs the routine to its first yield now; it then belongs to this behaviour.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartRoutine(this, routine);

        /// <summary>Starts a parameterless IEnumerator method of this behaviour (private too) by name.</summary>
        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)EngineHost.FindMethod(GetType(), methodName).Invoke(this, null));

        public void StopCoroutine(Coroutine routine) => routine.Stop();

        /// <summary>Calls the named method (private too) once, after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time)
        {
            EngineHost.Schedule(time, () =>
            {
                if (!destroyed) EngineHost.Call(this, methodName);
            });
        }
    }
}
