// Stand-in for UnityEngine.Events UnityAction / UnityEvent (Unity engine): runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Listener list; [NonSerialized] because Unity does not copy runtime listeners on Instantiate.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> _calls;
        List<Delegate> Calls { get { return _calls ?? (_calls = new List<Delegate>()); } }

        protected void Add(Delegate call) { Calls.Add(call); }
        protected void Remove(Delegate call) { Calls.RemoveAll(c => c.Equals(call)); }
        public void RemoveAllListeners() { Calls.Clear(); }
        // A snapshot: listeners added or removed while invoking take effect on the next Invoke.
        protected Delegate[] Snapshot() { return Calls.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (UnityAction c in Snapshot()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Snapshot()) c(arg0); }
    }
}
