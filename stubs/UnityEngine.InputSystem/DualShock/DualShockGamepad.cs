// Stand-in for UnityEngine.InputSystem.DualShock.DualShockGamepad (Unity Input System): a PlayStation gamepad.
namespace UnityEngine.InputSystem.DualShock
{
    public class DualShockGamepad : Gamepad
    {
        internal DualShockGamepad() : base("Wireless Controller") { }
    }
}
