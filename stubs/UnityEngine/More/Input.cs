// Stand-in for UnityEngine (Unity is not rebuilt): Input and KeyCode. There is no keyboard or touch screen: nothing is
// pressed but the key the host releases; the host (the example, a test) feeds the mouse as Unity's host feeds the OS's:
// its position, button 0 pressed or not (SetMouseButton: GetMouseButtonDown/Up hold for the next frame only) and the
// wheel (for the next frame only).
namespace UnityEngine
{
    public static class Input
    {
        private static bool s_pressed;
        private static int s_changedFrame = -1;
        private static Vector2 s_scroll;
        private static int s_scrollFrame = -1;

        public static Vector3 mousePosition { get; set; }

        public static Vector2 mouseScrollDelta
        {
            get => Time.frameCount == s_scrollFrame ? s_scroll : Vector2.zero;
            set { s_scroll = value; s_scrollFrame = Time.frameCount + 1; }
        }

        /// <summary>The host presses (or releases) mouse button 0 from the next frame on.</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (button == 0 && pressed != s_pressed)
            {
                s_pressed = pressed;
                s_changedFrame = Time.frameCount + 1;
            }
        }

        internal static void Reset()
        {
            s_pressed = false;
            s_changedFrame = s_scrollFrame = -1;
            mousePosition = Vector3.zero;
        }

        public static bool mousePresent => false;
        public static bool anyKey => false;
        public static bool anyKeyDown => false;
        public static int touchCount => 0;
        public static bool touchSupported => false;
        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetMouseButton(int button) => button == 0 && s_pressed;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_pressed && s_changedFrame == Time.frameCount;
        public static bool GetMouseButtonUp(int button) => button == 0 && !s_pressed && s_changedFrame == Time.frameCount;

        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetKeyUp(KeyCode key) => key == KeyReleased && key != KeyCode.None;

        /// <summary>The key the host releases: GetKeyUp answers true for it while it is set (the host sets it for one frame).</summary>
        public static KeyCode KeyReleased { get; set; }
        public static bool GetKey(string name) => false;
        public static bool GetKeyDown(string name) => false;
        public static bool GetKeyUp(string name) => false;

        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static bool GetButton(string buttonName) => false;
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButtonUp(string buttonName) => false;
    }

    /// <summary>Unity's key codes (the numbers are Unity's).</summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Exclaim = 33,
        DoubleQuote = 34,
        Hash = 35,
        Dollar = 36,
        Ampersand = 38,
        Quote = 39,
        LeftParen = 40,
        RightParen = 41,
        Asterisk = 42,
        Plus = 43,
        Comma = 44,
        Minus = 45,
        Period = 46,
        Slash = 47,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
        Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Colon = 58,
        Semicolon = 59,
        Less = 60,
        Equals = 61,
        Greater = 62,
        Question = 63,
        At = 64,
        LeftBracket = 91,
        Backslash = 92,
        RightBracket = 93,
        Caret = 94,
        Underscore = 95,
        BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260,
        Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287,
        F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
    }
}
