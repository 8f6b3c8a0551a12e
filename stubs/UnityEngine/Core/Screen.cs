// Stand-in for UnityEngine.Screen: a fixed 1280x720 landscape phone screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
        public static float dpi => 320f;
        public static int sleepTimeout { get; set; } = -2;
    }
}
