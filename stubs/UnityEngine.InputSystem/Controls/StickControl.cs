// Stand-in for UnityEngine.InputSystem.Controls.StickControl (Unity Input System): a gamepad stick's position.
namespace UnityEngine.InputSystem.Controls
{
    public class StickControl : InputControl<Vector2>
    {
        internal Vector2 value;

        internal StickControl(string name) : base(name, name) { }

        public override Vector2 ReadValue() => value;
    }
}
