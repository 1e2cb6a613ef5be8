// Stand-in for UnityEngine.Rigidbody2D (Unity engine): a body moved each physics step by its velocity or MovePosition (no gravity).
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        bool hasTarget;
        Vector2 target;

        public Vector2 velocity { get; set; }

        /// <summary>
        /// The value is stored but never read, so bodies never fall, whereas in Unity gravity
        /// scaled by it pulls dynamic bodies.
        /// </summary>
        public float gravityScale { get; set; } = 1f;

        public Vector2 position
        {
            get
            {
                var p = transform.position;
                return new Vector2(p.x, p.y);
            }
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void MovePosition(Vector2 position)
        {
            target = position;
            hasTarget = true;
        }

        internal void Step(float dt)
        {
            if (hasTarget) position = target;
            else if (velocity.x != 0f || velocity.y != 0f)
            {
                var p = position;
                position = new Vector2(p.x + velocity.x * dt, p.y + velocity.y * dt);
            }
            hasTarget = false;
        }
    }
}
