// Stand-in's own host-facing class (not Unity API): steps frames of the simulated engine and runs the object
// lifecycle that Unity's player loop would.
//
// Host API:
//   Reset()                      destroys every object silently (no OnDisable/OnDestroy: game code must not see
//                                a quit), clears time, coroutines, timers, pending destroys and scene loads, then
//                                calls every `internal static void ResetHost()` declared in the stand-in assembly
//                                (PlayerPrefs, Input, Application, Resources, Debug, SceneManager, plug-ins ...).
//                                A stand-in class with static or host-set state adds such a method; nothing else.
//   Step(dt)                     one frame: time += dt; pending Start calls; Update; coroutines; LateUpdate;
//                                Invoke timers; end of frame: WaitForEndOfFrame coroutines, due destroys, scene loads.
//   Run(seconds, dt), RunUntil(done, maxSeconds, dt), SetBuildScenes(names), Frame (frames stepped since Reset).
//   CreatePrefab(name, types)    a GameObject kept out of the scene (under an inactive holder that survives scene
//                                loads): no messages run on it; Instantiate gives active, awake copies, like a prefab asset.
//   SendMessage(target, method, value)  calls the named method (private too, no or one parameter) on every
//                                MonoBehaviour of target, or of every active object when target is null (for
//                                OnApplicationPause, OnMouseUpAsButton, animation events, native plug-in callbacks).
// Input is set through Input.SetTouches / SetKey / SetMouse; the screen through Screen.SetResolution; folders
// through Application.persistentDataPath / streamingAssetsPath setters.
// Exceptions thrown by game code in messages, coroutines and timers reach the host (Unity would log them and go on).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> _routines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour mb, string name, float due)> _invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(Object obj, float due)> _destroys = new List<(Object, float)>();
        static readonly List<MonoBehaviour> _starts = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static GameObject _prefabs;

        public static int Frame { get; private set; }

        public static void Reset()
        {
            foreach (GameObject g in _objects)
            {
                g._destroyed = true;
                foreach (Component c in g._components) c._destroyed = true;
            }
            _objects.Clear(); _behaviours.Clear(); _routines.Clear(); _invokes.Clear(); _destroys.Clear(); _starts.Clear();
            _prefabs = null;
            Frame = 0;
            Time.deltaTime = Time.time = Time.timeSinceLevelLoad = 0;
            foreach (Type t in typeof(EngineHost).Assembly.GetTypes().OrderBy(t => t.FullName))
            {
                MethodInfo m = t.GetMethod("ResetHost", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m != null && !t.IsGenericTypeDefinition) m.Invoke(null, null);
            }
        }

        public static void SetBuildScenes(params string[] names)
        {
            SceneManager._build.Clear();
            SceneManager._build.AddRange(names);
        }

        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            if ((object)_prefabs == null || _prefabs._destroyed)
            {
                _prefabs = new GameObject("(prefabs)") { _activeSelf = false, _keep = true };
            }
            var g = new GameObject(name);
            g._transform.Attach(_prefabs._transform);
            foreach (Type t in components) g.AddComponent(t);
            return g;
        }

        public static void SendMessage(GameObject target, string method, object value = null)
        {
            foreach (GameObject g in (object)target == null ? _objects.Where(o => o.activeInHierarchy).ToArray() : new[] { target })
                foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>()) Send(mb, method, value);
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (int n = (int)Math.Ceiling(seconds / dt - 1e-3); n > 0; n--) Step(dt);
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds = 30f, float dt = 1f / 60f)
        {
            for (float end = Time.time + maxSeconds; !done(); Step(dt))
                if (Time.time >= end - 1e-4f) return false;
            return true;
        }

        public static void Step(float dt = 1f / 60f)
        {
            Frame++;
            Time.deltaTime = dt;
            Time.time += dt;
            Time.timeSinceLevelLoad += dt;
            for (int i = 0; i < _starts.Count; i++)
            {
                MonoBehaviour mb = _starts[i];
                if (mb._live && !mb._started) { mb._started = true; Send(mb, "Start"); }
            }
            _starts.Clear();
            MonoBehaviour[] all = _behaviours.ToArray();
            foreach (MonoBehaviour mb in all) if (mb._live && mb._started) Send(mb, "Update");
            foreach (Coroutine c in _routines.ToArray()) if (!c._done && Ready(c)) Advance(c);
            foreach (MonoBehaviour mb in all) if (mb._live && mb._started) Send(mb, "LateUpdate");
            foreach (var i in _invokes.ToArray())
                if (Due(i.due) && _invokes.Remove(i) && !Send(i.mb, i.name)) Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.name + " couldn't be called.");
            foreach (Coroutine c in _routines.ToArray()) if (!c._done && c._wait is WaitForEndOfFrame) Advance(c);
            for (bool more = true; more; )
            {
                more = false;
                foreach (var d in _destroys.ToArray())
                    if (Due(d.due) && _destroys.Remove(d)) { DestroyNow(d.obj); more = true; }
            }
            SceneManager.EndOfFrame();
        }

        static bool Due(float t) { return Time.time + 1e-4f >= t; }

        // ---- messages ----

        /// <summary> Calls the named method (most derived first, private ones included); false when there is none. </summary>
        internal static bool Send(MonoBehaviour mb, string name, object value = null)
        {
            MethodInfo m;
            Type type = mb.GetType();
            if (!_methods.TryGetValue((type, name), out m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
                _methods[(type, name)] = m;
            }
            if (m == null) return false;
            m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
            return true;
        }

        /// <summary> Awake once, then OnEnable when enabled and active in the hierarchy. </summary>
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb._awoken) { mb._awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb._destroyed && mb._go.activeInHierarchy) SetLive(mb, true);
        }

        internal static void SetLive(MonoBehaviour mb, bool live)
        {
            if (mb._live == live) return;
            mb._live = live;
            if (!live) { Send(mb, "OnDisable"); return; }
            Send(mb, "OnEnable");
            if (!mb._started) _starts.Add(mb);
        }

        /// <summary> The object became active in the hierarchy: wakes its scripts and those of its active children. </summary>
        internal static void Activate(GameObject g)
        {
            foreach (Component c in g._components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if ((object)mb != null && g.activeInHierarchy) Wake(mb);
            }
            foreach (Transform t in g._transform._children.ToArray()) if (t._go.activeInHierarchy) Activate(t._go);
        }

        /// <summary> The object became inactive in the hierarchy: OnDisable, and its coroutines end. </summary>
        internal static void Deactivate(GameObject g)
        {
            foreach (Component c in g._components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if ((object)mb == null) continue;
                StopRoutines(r => (object)r._owner == mb);
                SetLive(mb, false);
            }
            foreach (Transform t in g._transform._children.ToArray()) if (t._go._activeSelf) Deactivate(t._go);
        }

        internal static void DestroyNow(Object o)
        {
            if (o._destroyed || o is Transform) return;
            var g = o as GameObject;
            var c = o as Component;
            if ((object)g != null)
            {
                if (g.activeInHierarchy) Deactivate(g);
                Kill(g);
                g._transform.Attach(null);
            }
            else if ((object)c != null)
            {
                var mb = c as MonoBehaviour;
                if ((object)mb != null) { StopRoutines(r => (object)r._owner == mb); SetLive(mb, false); }
                End(c);
                c._go._components.Remove(c);
            }
            o._destroyed = true;
        }

        static void Kill(GameObject g)
        {
            foreach (Transform t in g._transform._children.ToArray()) Kill(t._go);
            foreach (Component c in g._components.ToArray()) End(c);
            g._destroyed = true;
            _objects.Remove(g);
        }

        static void End(Component c)
        {
            var mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                if (mb._awoken) Send(mb, "OnDestroy");
                _behaviours.Remove(mb);
                _invokes.RemoveAll(i => (object)i.mb == mb);
            }
            c._destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner._go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { _owner = owner, _routine = routine };
            _routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopRoutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in _routines) if (match(c)) c._done = true;
            _routines.RemoveAll(c => c._done);
        }

        /// <summary> Runs the routine to its next yield; a yielded IEnumerator runs as a nested coroutine. </summary>
        static void Advance(Coroutine c)
        {
            while (true)
            {
                bool more = c._routine.MoveNext();
                if (c._done) return;
                if (!more)
                {
                    c._done = true;
                    _routines.Remove(c);
                    foreach (Coroutine p in _routines.ToArray()) if (p._wait == c && !p._done) Advance(p);
                    return;
                }
                object y = c._routine.Current;
                var e = y as IEnumerator;
                if (e != null) y = c._owner.StartCoroutine(e);
                c._wait = y;
                c._frame = Frame;
                var w = y as WaitForSeconds;
                if (w != null) c._until = Time.time + w._seconds;
                var k = y as Coroutine;
                if (k == null || !k._done) return;
            }
        }

        /// <summary> Whether a routine waiting since an earlier frame may go on (WaitForEndOfFrame is handled at the end of the frame). </summary>
        static bool Ready(Coroutine c)
        {
            object w = c._wait;
            if (w is WaitForEndOfFrame || c._frame >= Frame) return false;
            if (w is WaitForSeconds) return Due(c._until);
            var k = w as Coroutine;
            if (k != null) return k._done;
            var a = w as AsyncOperation;
            if (a != null) return a.isDone;
            var y = w as CustomYieldInstruction;
            return y == null || !y.keepWaiting;
        }
    }
}
