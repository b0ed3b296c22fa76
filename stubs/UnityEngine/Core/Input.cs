// Stand-in for UnityEngine's Input (engine not available): keys, buttons, axes and mouse as fed by the host through InputFeed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Input state of the current frame; edges (Down/Up) against the previous frame.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        internal static readonly HashSet<string> s_HeldButtons = new HashSet<string>();
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        internal static string[] s_Joysticks = new string[0];
        private static HashSet<KeyCode> s_Now = new HashSet<KeyCode>(), s_Prev = new HashSet<KeyCode>();
        private static HashSet<string> s_NowButtons = new HashSet<string>(), s_PrevButtons = new HashSet<string>();

        private static readonly Dictionary<string, KeyCode[]> s_DefaultButtons = new Dictionary<string, KeyCode[]>
        {
            { "Submit", new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.JoystickButton0 } },
            { "Cancel", new[] { KeyCode.Escape, KeyCode.JoystickButton1 } },
            { "Jump", new[] { KeyCode.Space, KeyCode.JoystickButton3 } },
            { "Fire1", new[] { KeyCode.LeftControl, KeyCode.Mouse0, KeyCode.JoystickButton0 } },
            { "Fire2", new[] { KeyCode.LeftAlt, KeyCode.Mouse1, KeyCode.JoystickButton1 } },
            { "Fire3", new[] { KeyCode.LeftShift, KeyCode.Mouse2, KeyCode.JoystickButton2 } },
            // The game's input settings name each pad button as a virtual button too.
            { "JoystickButton0", new[] { KeyCode.JoystickButton0 } }, { "JoystickButton1", new[] { KeyCode.JoystickButton1 } },
            { "JoystickButton2", new[] { KeyCode.JoystickButton2 } }, { "JoystickButton3", new[] { KeyCode.JoystickButton3 } },
            { "JoystickButton4", new[] { KeyCode.JoystickButton4 } }, { "JoystickButton5", new[] { KeyCode.JoystickButton5 } },
            { "JoystickButton6", new[] { KeyCode.JoystickButton6 } }, { "JoystickButton7", new[] { KeyCode.JoystickButton7 } },
            { "JoystickButton8", new[] { KeyCode.JoystickButton8 } }, { "JoystickButton9", new[] { KeyCode.JoystickButton9 } },
        };

        internal static void BeginFrame()
        {
            s_Prev = s_Now;
            s_Now = new HashSet<KeyCode>(s_Held);
            s_PrevButtons = s_NowButtons;
            s_NowButtons = new HashSet<string>(s_HeldButtons);
        }

        internal static void Reset()
        {
            s_Held.Clear();
            s_HeldButtons.Clear();
            s_Axes.Clear();
            s_Now = new HashSet<KeyCode>();
            s_Prev = new HashSet<KeyCode>();
            s_NowButtons = new HashSet<string>();
            s_PrevButtons = new HashSet<string>();
            s_Joysticks = new string[0];
            mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key) { return s_Now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Now.Contains(key) && !s_Prev.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !s_Now.Contains(key) && s_Prev.Contains(key); }

        private static bool Button(HashSet<string> buttons, HashSet<KeyCode> keys, string name)
        {
            KeyCode[] defaults;
            return buttons.Contains(name) || s_DefaultButtons.TryGetValue(name, out defaults) && defaults.Any(keys.Contains);
        }

        /// <summary>
        /// A name that is neither fed nor among the defaults gives false here. Unity throws an
        /// ArgumentException for a button that is not set up.
        /// </summary>
        public static bool GetButton(string buttonName) { return Button(s_NowButtons, s_Now, buttonName); }
        public static bool GetButtonDown(string buttonName) { return GetButton(buttonName) && !Button(s_PrevButtons, s_Prev, buttonName); }

        public static float GetAxis(string axisName)
        {
            float v;
            if (s_Axes.TryGetValue(axisName, out v)) return v;
            // Keys give -1, 0 or 1 at once here. Unity's default keyboard axes ease toward those
            // values over several frames, which only GetAxisRaw skips. An axis that is not set up
            // gives 0 here, where Unity throws.
            if (axisName == "Horizontal") return Dir(KeyCode.RightArrow, KeyCode.D) - Dir(KeyCode.LeftArrow, KeyCode.A);
            if (axisName == "Vertical") return Dir(KeyCode.UpArrow, KeyCode.W) - Dir(KeyCode.DownArrow, KeyCode.S);
            return 0f;
        }

        private static float Dir(KeyCode a, KeyCode b) { return s_Now.Contains(a) || s_Now.Contains(b) ? 1f : 0f; }

        public static bool anyKey { get { return s_Now.Count > 0 || s_NowButtons.Count > 0; } }

        public static bool anyKeyDown
        {
            get { return s_Now.Any(k => !s_Prev.Contains(k)) || s_NowButtons.Any(b => !s_PrevButtons.Contains(b)); }
        }

        public static Vector3 mousePosition { get; internal set; }

        public static string[] GetJoystickNames() { return (string[])s_Joysticks.Clone(); }
    }

    /// <summary>The host's and tests' input feed: what the player presses, for the next frames.</summary>
    public static class InputFeed
    {
        public static void Press(KeyCode key) { Input.s_Held.Add(key); }
        public static void Release(KeyCode key) { Input.s_Held.Remove(key); }

        public static void PressButton(string name) { Input.s_HeldButtons.Add(name); }
        public static void ReleaseButton(string name) { Input.s_HeldButtons.Remove(name); }

        public static void SetAxis(string name, float value) { Input.s_Axes[name] = value; }

        public static void SetJoystickNames(params string[] names) { Input.s_Joysticks = names ?? new string[0]; }

        public static void ReleaseAll()
        {
            Input.s_Held.Clear();
            Input.s_HeldButtons.Clear();
            Input.s_Axes.Clear();
        }
    }
}
