// Stand-in for UnityEngine.Application (an Android device build): persistentDataPath is StandIn.Engine.DataPath,
// Quit goes to StandIn.Engine.Quit, OpenURL is reported in StandIn.Engine.Reports. Also RuntimePlatform, NetworkReachability.
using StandIn;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath => Engine.DataPath;
        /// <summary>
        /// Platform, identifier, version, language and reachability are fixed values here, where
        /// Unity reads them from the running build and device.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string identifier => "com.example.starshipbattle";
        public static string version => "1.0";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static void Quit() => Engine.Quit();
        /// <summary>
        /// Opens nothing, unlike Unity, which hands the URL to the device; the call is only
        /// recorded.
        /// </summary>
        public static void OpenURL(string url) => Engine.Reports.Add("open url: " + url);
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }
}
