// Stand-in helper for Unity's input devices: one button's held state and its edges since the last frame ended.
namespace UnityEngine
{
    internal sealed class ButtonState
    {
        internal bool held, down, up;

        internal void Press()
        {
            if (held) return;
            held = true;
            down = true;
        }

        internal void Release()
        {
            if (!held) return;
            held = false;
            up = true;
        }

        internal void EndFrame()
        {
            down = false;
            up = false;
        }
    }
}
