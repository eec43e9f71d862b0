// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine): the owner GameObject and its
// lookups; enabled (raises OnEnable/OnDisable); coroutines and Invoke by method name run by EngineHost.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _go;
        // Lifecycle (MonoBehaviour only): Awake ran; enabled and active (OnEnable ran, no OnDisable since); Start ran.
        internal bool _awoken, _live, _started;

        public GameObject gameObject { get { return _go; } }
        public Transform transform { get { return _go._transform; } }
        public T GetComponent<T>() { return _go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _go.GetComponent(type); }
        public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return _go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _go.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                var mb = this as MonoBehaviour;
                if ((object)mb != null && _awoken && _go.activeInHierarchy) EngineHost.SetLive(mb, value);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary> Runs the routine's first step now; null (with an error logged) when the object is inactive. </summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine); }
        /// <summary> Stopped from inside itself, a routine still runs on to its next yield. </summary>
        public void StopCoroutine(Coroutine routine) { EngineHost.StopRoutines(c => c == routine); }
        public void StopCoroutine(IEnumerator routine) { EngineHost.StopRoutines(c => c._owner == this && c._routine == routine); }
        public void StopAllCoroutines() { EngineHost.StopRoutines(c => c._owner == this); }

        /// <summary> Calls the named method (private ones too) after <paramref name="time"/> seconds of simulated time. </summary>
        public void Invoke(string methodName, float time) { EngineHost._invokes.Add((this, methodName, Time.time + time)); }
        public void CancelInvoke(string methodName) { EngineHost._invokes.RemoveAll(i => (object)i.mb == this && i.name == methodName); }
    }
}
