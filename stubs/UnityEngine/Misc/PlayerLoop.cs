// Stand-in for UnityEngine.PlayerLoop (Unity engine): named by the game's using-directives only.
namespace UnityEngine.PlayerLoop
{
    public struct Initialization
    {
    }
}
