// Stand-in for UnityEngine.SceneManagement (Unity engine): named by the game's using-directives only; the stand-in has one scene.
namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Has no members here, unlike Unity's.
    /// </summary>
    public static class SceneManager
    {
    }
}
