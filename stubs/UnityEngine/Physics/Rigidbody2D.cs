// Stand-in for Unity's Rigidbody2D: a point body of unit mass that Physics2D.Step moves by its
// velocity (and, when dynamic, by gravity) each fixed step; it does not rotate.
namespace UnityEngine
{
    /// <summary>Only impulses (an instant change of velocity) are applied.</summary>
    public enum ForceMode2D
    {
        Impulse = 1
    }

    [System.Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public class Rigidbody2D : Component
    {
        [field: System.NonSerialized]
        public Vector2 velocity { get; set; }

        public float gravityScale { get; set; } = 1f;

        /// <summary>Kinematic bodies move by their velocity only: no gravity, impulses or push-out.</summary>
        public bool isKinematic { get; set; }

        public RigidbodyConstraints2D constraints { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>An impulse: the velocity changes by force (the mass is 1) at once.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += force;
        }

        /// <summary>The world point in the body's local space (rotation undone, scale ignored).</summary>
        public Vector2 GetPoint(Vector2 point)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (Vector3)(point - position);
            return local;
        }

        /// <summary>This step's move and the velocity the contacts see, kept by Physics2D.Step.</summary>
        [System.NonSerialized]
        internal Vector2 Moved;

        [System.NonSerialized]
        internal Vector2 ContactVelocity;

        internal bool IsDynamic
        {
            get { return !isKinematic; }
        }

        /// <summary>One fixed step of motion: velocity from gravity, then position.</summary>
        internal void Integrate(float dt)
        {
            if (IsDynamic)
            {
                velocity += Physics2D.gravity * gravityScale * dt;
            }
            velocity = Freeze(velocity);
            if (velocity != Vector2.zero)
            {
                position += velocity * dt;
            }
        }

        /// <summary>The vector with the frozen axes zeroed.</summary>
        internal Vector2 Freeze(Vector2 v)
        {
            return new Vector2((constraints & RigidbodyConstraints2D.FreezePositionX) != 0 ? 0f : v.x,
                (constraints & RigidbodyConstraints2D.FreezePositionY) != 0 ? 0f : v.y);
        }
    }
}
