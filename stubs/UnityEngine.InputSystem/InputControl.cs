// Stand-in for UnityEngine.InputSystem.InputControl / InputControl<TValue> (Unity Input System): a named control of a device.
namespace UnityEngine.InputSystem
{
    public abstract class InputControl
    {
        internal InputControl(string name, string displayName)
        {
            this.name = name;
            this.displayName = displayName;
        }

        public string name { get; }

        public string displayName { get; }
    }

    public abstract class InputControl<TValue> : InputControl
    {
        internal InputControl(string name, string displayName) : base(name, displayName) { }

        public abstract TValue ReadValue();
    }
}
