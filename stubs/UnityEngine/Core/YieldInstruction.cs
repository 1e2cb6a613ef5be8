// Stand-in for UnityEngine.YieldInstruction and WaitForSeconds (Unity engine): what a coroutine may yield to wait.
namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
