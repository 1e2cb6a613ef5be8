// Stand-in for UnityEngine.MonoBehaviour (Unity engine): a game script component with coroutines.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineLoop.AddCoroutine(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine) => routine?.Stop();
    }
}
