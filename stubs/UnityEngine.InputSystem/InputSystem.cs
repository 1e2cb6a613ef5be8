// Stand-in for UnityEngine.InputSystem.InputSystem (Unity Input System): announces devices being connected and removed.
using System;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;

        internal static void RaiseDeviceChange(InputDevice device, InputDeviceChange change) => onDeviceChange?.Invoke(device, change);

        internal static void ClearListeners() => onDeviceChange = null;
    }
}
