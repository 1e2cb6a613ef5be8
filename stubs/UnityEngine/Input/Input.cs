// Stand-in for UnityEngine.Input (Unity engine): legacy keyboard/mouse queries over the host's input state.
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition => HostInput.mousePosition;

        public static string inputString => HostInput.typed.ToString();

        public static bool GetKey(KeyCode key) => HostInput.Key(key).held;

        public static bool GetKeyDown(KeyCode key) => HostInput.Key(key).down;

        public static bool GetKeyUp(KeyCode key) => HostInput.Key(key).up;

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse ScrollWheel":
                    return HostInput.scrollDelta;
                case "Horizontal":
                    return KeyAxis(KeyCode.D, KeyCode.RightArrow) - KeyAxis(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical":
                    return KeyAxis(KeyCode.W, KeyCode.UpArrow) - KeyAxis(KeyCode.S, KeyCode.DownArrow);
                // Any other name gives 0 here, whereas Unity reads the axis from its input
                // settings and throws for a name that is not set up.
                default:
                    return 0f;
            }
        }

        static float KeyAxis(KeyCode key, KeyCode altKey) => GetKey(key) || GetKey(altKey) ? 1f : 0f;
    }
}
