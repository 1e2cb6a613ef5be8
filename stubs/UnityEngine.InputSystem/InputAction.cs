// Stand-in for UnityEngine.InputSystem.InputAction / InputActionType (Unity Input System): a named action that can be enabled.
namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button,
    }

    public class InputAction
    {
        public InputAction(string name = null, InputActionType type = default, string binding = null, string interactions = null,
            string processors = null, string expectedControlType = null)
        {
            this.name = name;
            this.type = type;
        }

        public string name { get; }

        public InputActionType type { get; }

        public bool enabled { get; private set; }

        public void Enable() => enabled = true;
    }
}
