// Stand-in for UnityEngine.Rigidbody2D (Unity engine): a body moved each physics step by its velocity or MovePosition (no gravity).
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        Vector2 velocityValue;
        float gravity = 1f;
        bool hasTarget;
        Vector2 target;

        public Vector2 velocity { get => velocityValue; set => velocityValue = value; }

        public float gravityScale { get => gravity; set => gravity = value; }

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
            else if (velocityValue.x != 0f || velocityValue.y != 0f)
            {
                var p = position;
                position = new Vector2(p.x + velocityValue.x * dt, p.y + velocityValue.y * dt);
            }
            hasTarget = false;
        }
    }
}
