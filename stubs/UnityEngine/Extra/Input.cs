// Stand-in for UnityEngine's Input, Touch, TouchPhase and KeyCode: a headless device with no touches
// and no mouse; keys are those the host holds down this frame (StandIn.Engine.KeysDown).
namespace UnityEngine
{
    public static class Input
    {
        static readonly Touch[] noTouches = new Touch[0];

        /// <summary>No touch screen: always 0.</summary>
        public static int touchCount { get { return 0; } }

        public static Touch[] touches { get { return noTouches; } }

        /// <summary>There are no touches, so every index is out of range (as in Unity).</summary>
        public static Touch GetTouch(int index)
        {
            throw new System.ArgumentException("Index out of bounds.");
        }

        /// <summary>No mouse: the pointer rests at (0,0).</summary>
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }

        /// <summary>No sticks or axes: 0.</summary>
        public static float GetAxis(string axisName) { return 0f; }

        /// <summary>A key the host presses is held for one frame, so down and held are the same.</summary>
        public static bool GetKeyDown(KeyCode key) { return StandIn.Engine.KeysDown.Contains(key); }
        public static bool GetKey(KeyCode key) { return StandIn.Engine.KeysDown.Contains(key); }
        /// <summary>Releases are not reported by the host.</summary>
        public static bool GetKeyUp(KeyCode key) { return false; }
    }

    public enum TouchPhase
    {
        Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Key codes with Unity's values (the host parses `key NAME` by these names).</summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54,
        Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107,
        L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118,
        W = 119, X = 120, Y = 121, Z = 122, Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286,
        Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }
}
