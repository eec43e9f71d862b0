// Stand-in for UnityEngine.Animator (Unity engine): no state machine runs; parameters and triggers are kept, and the last state asked for is recorded. Animation events are not fired: a host calls them as the clip would.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> _params = new Dictionary<int, object>();

        /// <summary> Host-facing: StringToHash of the state last passed to Play or CrossFade (0 before any). </summary>
        public int playedState { get; private set; }

        /// <summary> A stable hash of the name (FNV-1a over its UTF-16 chars). </summary>
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        T Get<T>(int id) { object v; return _params.TryGetValue(id, out v) && v is T ? (T)v : default(T); }

        /// <summary> A trigger stays set until ResetTrigger, since no transition consumes it; GetBool reads it. </summary>
        public void SetTrigger(int id) { _params[id] = true; }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { _params[id] = false; }
        public void SetBool(int id, bool value) { _params[id] = value; }
        public bool GetBool(int id) { return Get<bool>(id); }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public void SetFloat(string name, float value) { _params[StringToHash(name)] = value; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }

        public void Play(int stateNameHash) { playedState = stateNameHash; }
        public void Play(string stateName) { Play(StringToHash(stateName)); }
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
    }
}
