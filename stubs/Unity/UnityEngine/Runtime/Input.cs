// Stand-in for Unity (UnityEngine): Input, Touch, KeyCode, fed by the host through Player.SetPointer/SetKey. Not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter = 271,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        struct PointerEvent { public Vector2 pos; public bool pressed; }
        static readonly Queue<PointerEvent> s_Pointer = new Queue<PointerEvent>();
        static readonly List<KeyValuePair<KeyCode, bool>> s_Keys = new List<KeyValuePair<KeyCode, bool>>();
        static Vector2 s_Pos, s_PrevPos;
        static bool s_Pressed, s_Down, s_Up;
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_KeyDown = new HashSet<KeyCode>();
        static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition => new Vector3(s_Pos.x, s_Pos.y, 0f);
        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always read false, unlike Unity, which
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_Pressed;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
        /// <summary>
        /// The single pointer is also reported as one touch, so mouse-style input shows up here as
        /// touchCount 1 while pressed or on the release frame, unlike Unity on desktop, where the
        /// mouse alone yields no touches.
        /// </summary>
        public static int touchCount => s_Touches.Length;
        public static Touch[] touches => (Touch[])s_Touches.Clone();
        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_KeyDown.Contains(key);

        internal static void QueuePointer(Vector2 pos, bool pressed) => s_Pointer.Enqueue(new PointerEvent { pos = pos, pressed = pressed });
        internal static void QueueKey(KeyCode key, bool pressed) => s_Keys.Add(new KeyValuePair<KeyCode, bool>(key, pressed));

        // One press or release per frame; a later change waits for the next frame, so a quick tap shows both edges.
        internal static void NextFrame()
        {
            s_Down = s_Up = false; s_PrevPos = s_Pos; bool changed = false;
            while (s_Pointer.Count > 0)
            {
                PointerEvent e = s_Pointer.Peek();
                if (e.pressed != s_Pressed) { if (changed) break; changed = true; s_Pressed = e.pressed; if (e.pressed) s_Down = true; else s_Up = true; }
                s_Pos = e.pos; s_Pointer.Dequeue();
            }
            if (s_Pressed || s_Up)
            {
                TouchPhase ph = s_Down ? TouchPhase.Began : s_Up ? TouchPhase.Ended : s_Pos != s_PrevPos ? TouchPhase.Moved : TouchPhase.Stationary;
                s_Touches = new[] { new Touch { position = s_Pos, deltaPosition = s_Down ? Vector2.zero : s_Pos - s_PrevPos, phase = ph } };
            }
            else s_Touches = new Touch[0];

            s_KeyDown.Clear();
            var changedKeys = new HashSet<KeyCode>(); var rest = new List<KeyValuePair<KeyCode, bool>>();
            foreach (var k in s_Keys)
            {
                if (changedKeys.Contains(k.Key)) { rest.Add(k); continue; }
                if (k.Value == s_Held.Contains(k.Key)) continue;
                changedKeys.Add(k.Key);
                if (k.Value) { s_Held.Add(k.Key); s_KeyDown.Add(k.Key); } else s_Held.Remove(k.Key);
            }
            s_Keys.Clear(); s_Keys.AddRange(rest);
        }

        internal static void ResetState()
        {
            s_Pointer.Clear(); s_Keys.Clear(); s_Held.Clear(); s_KeyDown.Clear();
            s_Pressed = s_Down = s_Up = false; s_Pos = s_PrevPos = Vector2.zero; s_Touches = new Touch[0];
        }
    }

    public static partial class Player
    {
        public static void SetPointer(Vector2 screenPos, bool pressed) => Input.QueuePointer(screenPos, pressed);
        public static void SetKey(KeyCode key, bool pressed) => Input.QueueKey(key, pressed);
    }
}
