// Stand-in for UnityEngine.Time, Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame,
// CustomYieldInstruction and AsyncOperation (Unity engine): the simulated clock that EngineHost advances, and
// the things a coroutine can wait on.
using System.Collections;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public class YieldInstruction { }

    /// <summary> A running routine; yield it to wait until it ends. </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal object _wait;
        internal int _frame;
        internal float _until;
        internal bool _done;
    }

    /// <summary> Resumes on the first frame at least this many seconds of simulated time later. </summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    /// <summary> Resumes at the end of the frame, after LateUpdate and Invoke timers. </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary> Yield it to wait while keepWaiting is true (checked once per frame). </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    /// <summary> A scene load; done once the load has taken place (held while allowSceneActivation is false). </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
