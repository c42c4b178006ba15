// Stands in for the Unity engine: the input device. A run or a test sets what is held,
// pressed and released before a frame (keys, mouse, touches, named axes and buttons, joysticks)
// and the engine reads it through Unity's API; PlayerLoop.BeginFrame ends "this frame".
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Reads the input devices.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        private static readonly HashSet<int> mouseHeld = new HashSet<int>();
        private static readonly HashSet<int> mouseDown = new HashSet<int>();
        private static readonly HashSet<int> mouseUp = new HashSet<int>();
        private static readonly HashSet<string> buttonsHeld = new HashSet<string>();
        private static readonly HashSet<string> buttonsDown = new HashSet<string>();
        private static readonly HashSet<string> buttonsUp = new HashSet<string>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static Touch[] touches = new Touch[0];
        private static string[] joystickNames = new string[0];

        /// <summary>
        /// The mouse position in pixels, origin bottom-left, y up.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static int touchCount => touches.Length;

        /// <summary>
        /// Whether key is held.
        /// </summary>
        public static bool GetKey(KeyCode key)
        {
            return keysHeld.Contains(key);
        }

        /// <summary>
        /// Whether key went down this frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        /// <summary>
        /// Whether key went up this frame.
        /// </summary>
        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }

        /// <summary>
        /// Whether mouse button (0 left, 1 right, 2 middle) is held.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return mouseHeld.Contains(button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return mouseDown.Contains(button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return mouseUp.Contains(button);
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        /// <summary>
        /// The value of a named axis, 0 when nothing moves it.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        /// <summary>
        /// Whether a named button is held.
        /// </summary>
        public static bool GetButton(string buttonName)
        {
            return buttonsHeld.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return buttonsDown.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return buttonsUp.Contains(buttonName);
        }

        /// <summary>
        /// The names of the connected joysticks.
        /// </summary>
        public static string[] GetJoystickNames()
        {
            return joystickNames;
        }

        /// <summary>
        /// (stand-in) Holds key, pressed this frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            keysHeld.Add(key);
            keysDown.Add(key);
        }

        /// <summary>
        /// (stand-in) Lets go of key, released this frame.
        /// </summary>
        public static void ReleaseKey(KeyCode key)
        {
            keysHeld.Remove(key);
            keysUp.Add(key);
        }

        /// <summary>
        /// (stand-in) Holds mouse button, pressed this frame.
        /// </summary>
        public static void PressMouseButton(int button)
        {
            mouseHeld.Add(button);
            mouseDown.Add(button);
        }

        /// <summary>
        /// (stand-in) Lets go of mouse button, released this frame.
        /// </summary>
        public static void ReleaseMouseButton(int button)
        {
            mouseHeld.Remove(button);
            mouseUp.Add(button);
        }

        /// <summary>
        /// (stand-in) The touches on the screen from now on.
        /// </summary>
        public static void SetTouches(params Touch[] newTouches)
        {
            touches = newTouches;
        }

        /// <summary>
        /// (stand-in) Sets a named axis.
        /// </summary>
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        /// <summary>
        /// (stand-in) Holds a named button, pressed this frame.
        /// </summary>
        public static void PressButton(string buttonName)
        {
            buttonsHeld.Add(buttonName);
            buttonsDown.Add(buttonName);
        }

        /// <summary>
        /// (stand-in) Lets go of a named button, released this frame.
        /// </summary>
        public static void ReleaseButton(string buttonName)
        {
            buttonsHeld.Remove(buttonName);
            buttonsUp.Add(buttonName);
        }

        /// <summary>
        /// (stand-in) The joysticks connected from now on.
        /// </summary>
        public static void SetJoystickNames(params string[] names)
        {
            joystickNames = names;
        }

        /// <summary>
        /// (stand-in) Back to nothing held, moved, touched or connected.
        /// </summary>
        public static void ResetAll()
        {
            keysHeld.Clear();
            mouseHeld.Clear();
            buttonsHeld.Clear();
            axes.Clear();
            touches = new Touch[0];
            joystickNames = new string[0];
            mousePosition = new Vector3();
            ClearFrame();
        }

        /// <summary>
        /// Ends "this frame": presses and releases are forgotten, what is held stays held.
        /// </summary>
        internal static void ClearFrame()
        {
            keysDown.Clear();
            keysUp.Clear();
            mouseDown.Clear();
            mouseUp.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
        }
    }

    /// <summary>
    /// One finger on the screen.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }

        /// <summary>
        /// Position in pixels, origin bottom-left, y up.
        /// </summary>
        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// What a finger did this frame.
    /// </summary>
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    /// <summary>
    /// Keyboard keys.
    /// </summary>
    public enum KeyCode
    {
        None,
        Backspace,
        Tab,
        Return,
        Pause,
        Escape,
        Space,
        DoubleQuote,
        Plus,
        Comma,
        Minus,
        Period,
        Semicolon,
        Question,
        LeftBracket,
        Backslash,
        RightBracket,
        A,
        B,
        C,
        D,
        E,
        F,
        G,
        H,
        I,
        J,
        K,
        L,
        M,
        N,
        O,
        P,
        Q,
        R,
        S,
        T,
        U,
        V,
        W,
        X,
        Y,
        Z,
        Delete,
        Keypad0,
        Keypad1,
        Keypad2,
        Keypad3,
        Keypad4,
        Keypad5,
        Keypad6,
        Keypad7,
        Keypad8,
        Keypad9,
        KeypadDivide,
        KeypadMultiply,
        KeypadMinus,
        KeypadPlus,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        Insert,
        Home,
        End,
        PageUp,
        PageDown,
        F1,
        F2,
        F3,
        F4,
        F5,
        F6,
        F7,
        F8,
        F9,
        F10,
        F11,
        F12,
        Numlock,
        CapsLock,
        ScrollLock,
        RightShift,
        LeftShift,
        RightControl,
        LeftControl,
        RightAlt,
        LeftAlt
    }
}
