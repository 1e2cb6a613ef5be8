// Stand-in for UnityEngine.Camera (Unity engine): a 384x216 view, 1 screen pixel = 1 world unit, screen (0,0) at camera position - (192,108).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal const float HalfViewWidth = 192f;
        internal const float HalfViewHeight = 108f;

        public static Camera main
        {
            get
            {
                foreach (Camera camera in EngineLoop.ActiveComponents<Camera>()) return camera;
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x - HalfViewWidth + position.x, c.y - HalfViewHeight + position.y, position.z);
        }
    }
}
