// Stand-in for Firebase Analytics (third-party plug-in): nothing is sent; it keeps the last screen
// it was told, readable by the host through LastScreenName and LastScreenClass (stand-in members;
// cleared by EngineHost.Reset).
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static string LastScreenName { get; private set; }
        public static string LastScreenClass { get; private set; }

        internal static void ResetHost() { LastScreenName = LastScreenClass = null; }

        public static void SetCurrentScreen(string screenName, string screenClass)
        {
            LastScreenName = screenName;
            LastScreenClass = screenClass;
        }
    }
}
