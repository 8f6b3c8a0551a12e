// Stand-in for UnityEngine's immediate-mode GUI bits (GUI, GUISkin, GUIStyle), Gizmos, QualitySettings
// and SleepTimeout: they keep settings and draw nothing; GUI buttons are never pressed.
namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public class GUISkin : Object
    {
        public GUIStyle button { get; set; } = new GUIStyle();
    }

    public static class GUI
    {
        static GUISkin _skin;

        public static GUISkin skin
        {
            get { return _skin ?? (_skin = new GUISkin()); }
            set { _skin = value; }
        }

        public static bool Button(Rect position, string text) { return false; }

        public static void Label(Rect position, string text) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
