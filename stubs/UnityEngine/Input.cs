// Stand-in for the Unity engine: Input (mouse, touches, keys), fed by the start's touch stand-in through the Set*/Press* hooks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    /// <summary>
    /// Input state as the game reads it during a frame. A start or test feeds it: SetMousePosition, SetMouseButton (a press
    /// and a release queued before one frame are seen in two successive frames, so a tap is never lost), PressKey/ReleaseKey,
    /// SetTouches. Down/Up answers hold for the one frame in which the change was taken in.
    /// </summary>
    public static class Input
    {
        static Vector3 s_MousePosition;
        static readonly bool[] s_Mouse = new bool[3], s_MouseDown = new bool[3], s_MouseUp = new bool[3];
        static readonly Queue<KeyValuePair<int, bool>> s_MouseQueue = new Queue<KeyValuePair<int, bool>>();
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_KeysDown = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>();
        static readonly Queue<KeyValuePair<KeyCode, bool>> s_KeyQueue = new Queue<KeyValuePair<KeyCode, bool>>();
        static Touch[] s_Touches = new Touch[0];
        static readonly object s_Lock = new object();

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported { get; set; } = true;
        public static bool mousePresent { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        /// <summary>
        /// Always empty here. Unity gives the characters typed during the frame, so typed text
        /// never reaches the game through this stub.
        /// </summary>
        public static string inputString { get { return ""; } }
        /// <summary>
        /// Always zero here, where Unity reports the device accelerometer.
        /// </summary>
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static Vector2 mouseScrollDelta { get; set; }
        public static IMECompositionMode imeCompositionMode { get; set; }
        public static string compositionString { get { return ""; } }
        public static Vector2 compositionCursorPos { get; set; }

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_Mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_MouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_MouseUp[button]; }

        public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }
        /// <summary>
        /// Names are parsed as KeyCode member names, ignoring case, or as numbers. So Unity input
        /// names such as "left shift" or "up" give false here. An unknown name also gives false,
        /// where Unity throws an ArgumentException.
        /// </summary>
        public static bool GetKey(string name) { KeyCode k; return Enum.TryParse(name, true, out k) && GetKey(k); }
        public static bool GetKeyDown(string name) { KeyCode k; return Enum.TryParse(name, true, out k) && GetKeyDown(k); }
        public static bool GetKeyUp(string name) { KeyCode k; return Enum.TryParse(name, true, out k) && GetKeyUp(k); }
        public static bool anyKey { get { return s_Keys.Count > 0 || s_Mouse[0] || s_Mouse[1] || s_Mouse[2]; } }
        public static bool anyKeyDown { get { return s_KeysDown.Count > 0 || s_MouseDown[0] || s_MouseDown[1] || s_MouseDown[2]; } }
        /// <summary>
        /// Virtual buttons and axes are never pressed or moved here, whatever the name. Unity reads
        /// them from the Input Manager settings and throws for a name that is not set up there.
        /// </summary>
        public static bool GetButton(string buttonName) { return false; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static bool GetButtonUp(string buttonName) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
        public static float GetAxisRaw(string axisName) { return 0f; }

        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }

        // ---- hooks for a start / test

        public static void SetMousePosition(Vector3 position) { lock (s_Lock) s_MousePosition = position; }

        public static void SetMouseButton(int button, bool pressed) { lock (s_Lock) s_MouseQueue.Enqueue(new KeyValuePair<int, bool>(button, pressed)); }

        public static void PressKey(KeyCode key) { lock (s_Lock) s_KeyQueue.Enqueue(new KeyValuePair<KeyCode, bool>(key, true)); }

        public static void ReleaseKey(KeyCode key) { lock (s_Lock) s_KeyQueue.Enqueue(new KeyValuePair<KeyCode, bool>(key, false)); }

        /// <summary>The touches the game sees from now on (until set again).</summary>
        public static void SetTouches(params Touch[] touches) { lock (s_Lock) s_Touches = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }

        internal static void BeginFrame()
        {
            lock (s_Lock)
            {
                // one change per button/key per frame
                HashSet<int> seen = new HashSet<int>();
                int n = s_MouseQueue.Count;
                List<KeyValuePair<int, bool>> later = new List<KeyValuePair<int, bool>>();
                for (int i = 0; i < n; i++)
                {
                    var e = s_MouseQueue.Dequeue();
                    if (e.Key < 0 || e.Key > 2) continue;
                    if (seen.Contains(e.Key)) { later.Add(e); continue; }
                    if (s_Mouse[e.Key] == e.Value) continue;
                    seen.Add(e.Key);
                    s_Mouse[e.Key] = e.Value;
                    if (e.Value) s_MouseDown[e.Key] = true; else s_MouseUp[e.Key] = true;
                }
                foreach (var e in later) s_MouseQueue.Enqueue(e);

                HashSet<KeyCode> seenKeys = new HashSet<KeyCode>();
                n = s_KeyQueue.Count;
                List<KeyValuePair<KeyCode, bool>> laterKeys = new List<KeyValuePair<KeyCode, bool>>();
                for (int i = 0; i < n; i++)
                {
                    var e = s_KeyQueue.Dequeue();
                    if (seenKeys.Contains(e.Key)) { laterKeys.Add(e); continue; }
                    if (s_Keys.Contains(e.Key) == e.Value) continue;
                    seenKeys.Add(e.Key);
                    if (e.Value) { s_Keys.Add(e.Key); s_KeysDown.Add(e.Key); }
                    else { s_Keys.Remove(e.Key); s_KeysUp.Add(e.Key); }
                }
                foreach (var e in laterKeys) s_KeyQueue.Enqueue(e);
            }
        }

        internal static void EndFrame()
        {
            lock (s_Lock)
            {
                for (int i = 0; i < 3; i++) { s_MouseDown[i] = false; s_MouseUp[i] = false; }
                s_KeysDown.Clear();
                s_KeysUp.Clear();
            }
        }

        internal static void ResetState()
        {
            lock (s_Lock)
            {
                s_MousePosition = Vector3.zero;
                for (int i = 0; i < 3; i++) { s_Mouse[i] = false; s_MouseDown[i] = false; s_MouseUp[i] = false; }
                s_MouseQueue.Clear();
                s_Keys.Clear(); s_KeysDown.Clear(); s_KeysUp.Clear(); s_KeyQueue.Clear();
                s_Touches = new Touch[0];
            }
        }
    }

    public enum IMECompositionMode
    {
        Auto = 0,
        On = 1,
        Off = 2
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// The drawing calls do nothing in this stub, whereas Unity draws these shapes in the Scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
