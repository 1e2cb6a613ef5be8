// Stand-in for the player's keyboard, mouse and gamepad (host side): the host presses keys, moves the mouse and drives a gamepad.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class HostInput
    {
        static readonly Dictionary<KeyCode, ButtonState> keys = new Dictionary<KeyCode, ButtonState>();
        static readonly ButtonState released = new ButtonState();
        internal static readonly StringBuilder typed = new StringBuilder();
        internal static Vector3 mousePosition;
        internal static float scrollDelta;

        internal static ButtonState Key(KeyCode key) => keys.TryGetValue(key, out var state) ? state : released;

        public static void Press(KeyCode key)
        {
            if (!keys.TryGetValue(key, out var state)) keys[key] = state = new ButtonState();
            if (!state.held) Type(key);
            state.Press();
        }

        public static void Release(KeyCode key)
        {
            if (keys.TryGetValue(key, out var state)) state.Release();
        }

        public static void SetMousePosition(float x, float y) => mousePosition = new Vector3(x, y, 0f);

        public static void Scroll(float delta) => scrollDelta += delta;

        public static void EndFrame()
        {
            foreach (var state in keys.Values) state.EndFrame();
            Gamepad.current?.EndFrame();
            typed.Clear();
            scrollDelta = 0f;
        }

        public static void Reset()
        {
            keys.Clear();
            typed.Clear();
            scrollDelta = 0f;
            mousePosition = new Vector3(0f, 0f, 0f);
            Gamepad.current = null;
            UnityEngine.InputSystem.InputSystem.ClearListeners();
            Physics2D.ResetState();
        }

        /// <summary>
        /// There is one gamepad at most here, while Unity can track several, listed in Gamepad.all.
        /// </summary>
        public static Gamepad ConnectGamepad()
        {
            if (Gamepad.current != null) return Gamepad.current;
            var pad = new Gamepad();
            Gamepad.current = pad;
            UnityEngine.InputSystem.InputSystem.RaiseDeviceChange(pad, InputDeviceChange.Added);
            return pad;
        }

        public static void DisconnectGamepad()
        {
            var pad = Gamepad.current;
            if (pad == null) return;
            Gamepad.current = null;
            UnityEngine.InputSystem.InputSystem.RaiseDeviceChange(pad, InputDeviceChange.Removed);
        }

        public static void PressGamepad(string buttonName) => ConnectedPad().Button(buttonName).Press();

        public static void ReleaseGamepad(string buttonName) => ConnectedPad().Button(buttonName).Release();

        public static void SetGamepadStick(string stick, float x, float y) => ConnectedPad().Stick(stick).value = new Vector2(x, y);

        static Gamepad ConnectedPad() => Gamepad.current ?? throw new InvalidOperationException("no gamepad connected");

        /// <summary>
        /// Only letters and digits are typed here, while Unity's Input.inputString also carries
        /// space, backspace and return.
        /// </summary>
        static void Type(KeyCode key)
        {
            bool shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
            if (key >= KeyCode.A && key <= KeyCode.Z) typed.Append((char)((shift ? 'A' : 'a') + (key - KeyCode.A)));
            else if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9) typed.Append((char)('0' + (key - KeyCode.Alpha0)));
            else if (key >= KeyCode.Keypad0 && key <= KeyCode.Keypad9) typed.Append((char)('0' + (key - KeyCode.Keypad0)));
        }
    }
}
