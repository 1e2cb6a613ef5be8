// Stand-in for UnityEngine.InputSystem.InputDevice and InputDeviceChange (Unity Input System): a connected device and its change kinds.
namespace UnityEngine.InputSystem
{
    public class InputDevice : InputControl
    {
        internal InputDevice(string name, string displayName) : base(name, displayName) { }
    }

    public enum InputDeviceChange
    {
        Added,
        Removed,
    }
}
