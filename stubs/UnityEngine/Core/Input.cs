// Stand-in for the Unity engine's Input, Touch, TouchPhase and KeyCode (working: taps and keys injected by the host).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        LeftShift = 304, LeftControl = 306, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input
    {
        struct Tap { public Vector2 pos; }

        static readonly Queue<Tap> s_Taps = new Queue<Tap>();
        static readonly Queue<KeyCode> s_Keys = new Queue<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static int s_TapStage;   // 0 idle, 1 pressed this frame, 2 released this frame
        static bool s_Between;   // between frames nothing is pressed
        static Vector2 s_TapPos;
        static bool s_AnyKeyDown;
        static readonly List<Touch> s_Touches = new List<Touch>();

        static Vector2 Centre { get { return new Vector2(Screen.width / 2f, Screen.height / 2f); } }

        /// <summary>Host: one press of the finger/mouse at the screen centre: pressed next frame, released the frame after.</summary>
        public static void SimulateTap() { SimulateTap(Centre); }
        public static void SimulateTap(Vector2 screenPosition) { s_Taps.Enqueue(new Tap { pos = screenPosition }); }

        /// <summary>Host: one key press next frame (Escape is also the "Cancel" button).</summary>
        public static void SimulateKey(KeyCode key) { s_Keys.Enqueue(key); }

        internal static void ResetAll()
        {
            s_Taps.Clear();
            s_Keys.Clear();
            s_KeysDown.Clear();
            s_Touches.Clear();
            s_TapStage = 0;
            s_AnyKeyDown = false;
            s_Between = false;
            s_Mouse = null;
        }

        internal static void EndFrame()
        {
            s_KeysDown.Clear();
            s_Touches.Clear();
            s_AnyKeyDown = false;
            s_Between = true;
        }

        internal static void BeginFrame()
        {
            s_Between = false;
            s_KeysDown.Clear();
            s_Touches.Clear();
            s_AnyKeyDown = false;
            if (s_TapStage == 1)
            {
                s_TapStage = 2;
                s_Touches.Add(new Touch { fingerId = 0, position = s_TapPos, phase = TouchPhase.Ended });
            }
            else if (s_Taps.Count > 0)
            {
                s_TapPos = s_Taps.Dequeue().pos;
                s_TapStage = 1;
                s_AnyKeyDown = true;
                mousePosition = s_TapPos;
                s_Touches.Add(new Touch { fingerId = 0, position = s_TapPos, phase = TouchPhase.Began });
            }
            else s_TapStage = 0;
            if (s_Keys.Count > 0)
            {
                s_KeysDown.Add(s_Keys.Dequeue());
                s_AnyKeyDown = true;
            }
        }

        static Vector3? s_Mouse;
        public static Vector3 mousePosition { get { return s_Mouse ?? (Vector3)Centre; } set { s_Mouse = value; } }
        public static bool anyKeyDown { get { return s_AnyKeyDown; } }
        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }

        static bool Pressed { get { return s_TapStage == 1 && !s_Between; } }

        /// <summary>
        /// Only button 0 can report a press, and only from a simulated tap; Unity also reports the
        /// right (1) and middle (2) mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && Pressed; }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key) || (key == KeyCode.Mouse0 && Pressed); }

        public static bool GetButtonDown(string buttonName)
        {
            switch (buttonName)
            {
                case "Cancel": return s_KeysDown.Contains(KeyCode.Escape);
                case "Submit": return s_KeysDown.Contains(KeyCode.Return);
                case "Jump": return s_KeysDown.Contains(KeyCode.Space);
                case "Fire1": return Pressed;
                // An unknown button name gives false in this stub, unlike Unity, which throws an
                // ArgumentException for a button that is not set up in the input settings.
                default: return false;
            }
        }
    }
}
