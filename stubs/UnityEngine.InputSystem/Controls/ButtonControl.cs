// Stand-in for UnityEngine.InputSystem.Controls.ButtonControl / KeyControl (Unity Input System): a button's held state and frame edges.
namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl : InputControl<float>
    {
        readonly ButtonState state;

        internal ButtonControl(string name, ButtonState state) : base(name, name)
        {
            this.state = state;
        }

        internal virtual ButtonState State => state;

        public bool isPressed => State.held;

        public bool wasPressedThisFrame => State.down;

        public bool wasReleasedThisFrame => State.up;

        /// <summary>
        /// Gives only 0 or 1, where Unity's ButtonControl reads the analog amount, such as a
        /// trigger's pressure.
        /// </summary>
        public override float ReadValue() => isPressed ? 1f : 0f;
    }

    public class KeyControl : ButtonControl
    {
        readonly KeyCode key;

        internal KeyControl(KeyCode key) : base(key.ToString(), null)
        {
            this.key = key;
        }

        internal override ButtonState State => HostInput.Key(key);
    }
}
