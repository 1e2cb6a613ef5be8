// Stand-in for UnityEngine.InputSystem.Gamepad (Unity Input System): a gamepad the host connects and drives (none by default).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public class Gamepad : InputDevice
    {
        readonly Dictionary<string, ButtonState> buttons = new Dictionary<string, ButtonState>();
        readonly Dictionary<string, StickControl> sticks = new Dictionary<string, StickControl>();

        internal Gamepad() : this("Gamepad") { }

        internal Gamepad(string displayName) : base("Gamepad", displayName)
        {
            buttonSouth = NewButton("buttonSouth");
            buttonNorth = NewButton("buttonNorth");
            buttonEast = NewButton("buttonEast");
            buttonWest = NewButton("buttonWest");
            startButton = NewButton("startButton");
            selectButton = NewButton("selectButton");
            leftShoulder = NewButton("leftShoulder");
            rightShoulder = NewButton("rightShoulder");
            // The triggers are plain pressed-or-not buttons here, where Unity reads them as analog
            // with a press point.
            leftTrigger = NewButton("leftTrigger");
            rightTrigger = NewButton("rightTrigger");
            leftStickButton = NewButton("leftStickButton");
            rightStickButton = NewButton("rightStickButton");
            dpad = new DpadControl(NewButton("dpad/up"), NewButton("dpad/down"), NewButton("dpad/left"), NewButton("dpad/right"));
            sticks["left"] = leftStick = new StickControl("leftStick");
            sticks["right"] = rightStick = new StickControl("rightStick");
        }

        public static Gamepad current { get; internal set; }

        /// <summary>
        /// Holds at most the current gamepad, where Unity lists every connected gamepad.
        /// </summary>
        public static ReadOnlyArray<Gamepad> all => new ReadOnlyArray<Gamepad>(current == null ? new Gamepad[0] : new[] { current });

        public ButtonControl buttonSouth { get; }
        public ButtonControl buttonNorth { get; }
        public ButtonControl buttonEast { get; }
        public ButtonControl buttonWest { get; }
        public ButtonControl startButton { get; }
        public ButtonControl selectButton { get; }
        public ButtonControl leftShoulder { get; }
        public ButtonControl rightShoulder { get; }
        public ButtonControl leftTrigger { get; }
        public ButtonControl rightTrigger { get; }
        public ButtonControl leftStickButton { get; }
        public ButtonControl rightStickButton { get; }
        public DpadControl dpad { get; }
        public StickControl leftStick { get; }
        public StickControl rightStick { get; }

        ButtonControl NewButton(string name)
        {
            var state = new ButtonState();
            buttons[Key(name)] = state;
            return new ButtonControl(name, state);
        }

        static string Key(string name) => new string(name.Where(char.IsLetterOrDigit).Select(char.ToLowerInvariant).ToArray());

        internal ButtonState Button(string name) =>
            buttons.TryGetValue(Key(name), out var state) ? state : throw new KeyNotFoundException("no gamepad button " + name);

        internal StickControl Stick(string name)
        {
            var key = Key(name);
            if (key.EndsWith("stick")) key = key.Substring(0, key.Length - 5);
            return sticks.TryGetValue(key, out var stick) ? stick : throw new KeyNotFoundException("no gamepad stick " + name);
        }

        internal void EndFrame()
        {
            foreach (var state in buttons.Values) state.EndFrame();
        }
    }
}
