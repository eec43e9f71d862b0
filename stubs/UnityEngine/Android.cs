// Stand-in for UnityEngine.AndroidJNI / AndroidJavaClass / AndroidJavaObject (Unity engine): there is no Java VM here. Static calls are recorded for the host, which answers them (e.g. by calling the named callback itself); fields read as default.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
    }

    public class AndroidJavaObject : System.IDisposable
    {
        /// <summary> There is no Java reference to release here. </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary> Host-facing: every CallStatic so far, keyed "className.methodName", with its arguments. </summary>
        public static readonly List<KeyValuePair<string, object[]>> StaticCalls = new List<KeyValuePair<string, object[]>>();

        readonly string _className;
        public AndroidJavaClass(string className) { _className = className; }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void CallStatic(string methodName, params object[] args) { StaticCalls.Add(new KeyValuePair<string, object[]>(_className + "." + methodName, args)); }

        internal static void ResetHost() { StaticCalls.Clear(); }
    }
}
