// Stand-in for UnityEngine.InputSystem.Controls.DpadControl (Unity Input System): the four direction buttons of a gamepad.
namespace UnityEngine.InputSystem.Controls
{
    public class DpadControl : InputControl<Vector2>
    {
        internal DpadControl(ButtonControl up, ButtonControl down, ButtonControl left, ButtonControl right) : base("dpad", "D-Pad")
        {
            this.up = up;
            this.down = down;
            this.left = left;
            this.right = right;
        }

        public ButtonControl up { get; }
        public ButtonControl down { get; }
        public ButtonControl left { get; }
        public ButtonControl right { get; }

        /// <summary>
        /// Diagonals stay (±1, ±1), unlike the Input System's unit vectors.
        /// </summary>
        public override Vector2 ReadValue() => new Vector2(right.ReadValue() - left.ReadValue(), up.ReadValue() - down.ReadValue());
    }
}
