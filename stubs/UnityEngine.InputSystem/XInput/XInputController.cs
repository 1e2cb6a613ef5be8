// Stand-in for UnityEngine.InputSystem.XInput.XInputController (Unity Input System): an Xbox-style gamepad.
namespace UnityEngine.InputSystem.XInput
{
    public class XInputController : Gamepad
    {
        internal XInputController() : base("Xbox Controller") { }
    }
}
