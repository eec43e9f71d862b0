// Stand-in for UnityEngine.SceneManagement (Unity engine): SceneManager, Scene and LoadSceneMode. No scene
// files exist: a load takes effect at the end of the frame (async: once allowSceneActivation is true); objects
// not kept by DontDestroyOnLoad are destroyed, the active scene changes and sceneLoaded is raised, where a host
// builds that scene's objects. Build indices come from EngineHost.SetBuildScenes.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
            buildIndex = name == null ? -1 : SceneManager._build.IndexOf(name);
        }

        public string name { get; }
        /// <summary> The scene's place in the build list; -1 when it is not in it, or not loaded (GetSceneByName). </summary>
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        internal static readonly List<string> _build = new List<string>();
        static readonly List<(string name, AsyncOperation op)> _pending = new List<(string, AsyncOperation)>();
        static Scene _active = new Scene(null);

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return _active; }
        /// <summary> Only a loaded scene is found; otherwise the Scene is invalid (buildIndex -1). </summary>
        public static Scene GetSceneByName(string name) { return name == _active.name ? _active : new Scene(null); }

        public static void LoadScene(string sceneName) { _pending.Add((sceneName, null)); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(_build[sceneBuildIndex]); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            _pending.Add((sceneName, op));
            return op;
        }

        /// <summary> End of frame: performs the requested loads in order; a held async load stays pending at progress 0.9. </summary>
        internal static void EndOfFrame()
        {
            foreach (var p in _pending.ToArray())
            {
                if (p.op != null && !p.op.allowSceneActivation) { p.op.progress = 0.9f; continue; }
                _pending.Remove(p);
                foreach (GameObject g in EngineHost._objects.ToArray())
                    if (!g._destroyed && (object)g._transform._parent == null && !g._keep) EngineHost.DestroyNow(g);
                _active = new Scene(p.name);
                Time.timeSinceLevelLoad = 0;
                if (p.op != null) { p.op.progress = 1; p.op.isDone = true; }
                var h = sceneLoaded;
                if (h != null) h(_active, LoadSceneMode.Single);
            }
        }

        internal static void ResetHost()
        {
            _build.Clear();
            _pending.Clear();
            _active = new Scene(null);
            sceneLoaded = null;
        }
    }
}
