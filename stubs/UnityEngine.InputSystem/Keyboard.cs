// Stand-in for UnityEngine.InputSystem.Keyboard (Unity Input System): the one keyboard, reading the same keys as legacy Input.
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Keyboard : InputDevice
    {
        Keyboard() : base("Keyboard", "Keyboard") { }

        public static Keyboard current { get; } = new Keyboard();

        public KeyControl wKey { get; } = new KeyControl(KeyCode.W);

        public KeyControl aKey { get; } = new KeyControl(KeyCode.A);

        public KeyControl sKey { get; } = new KeyControl(KeyCode.S);

        public KeyControl dKey { get; } = new KeyControl(KeyCode.D);
    }
}
