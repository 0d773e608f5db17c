// Stand-in for Unity's 2D colliders (Collider2D, BoxCollider2D, CircleCollider2D), PhysicsMaterial2D
// and Collision2D: axis-aligned boxes and circles of the size set on them, placed at the
// transform's world position; Physics2D does the work with them (with a material's bounciness and
// friction).
namespace UnityEngine
{
    public class PhysicsMaterial2D : Object
    {
        public float friction { get; set; } = 0.4f;

        public float bounciness { get; set; }

        public PhysicsMaterial2D(string name)
        {
            this.name = name;
        }
    }

    /// <summary>The world shape of a collider: a box (half extents) or a circle (radius).</summary>
    internal struct Shape2D
    {
        public bool IsCircle;
        public Vector2 Center;
        public Vector2 Half;
        public float Radius;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public PhysicsMaterial2D sharedMaterial { get; set; }

        internal abstract Shape2D GetShape();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Shape2D GetShape()
        {
            return new Shape2D { Center = transform.position, Half = size * 0.5f };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape2D GetShape()
        {
            return new Shape2D { IsCircle = true, Center = transform.position, Radius = radius };
        }
    }

    /// <summary>A contact as one side sees it: collider and rigidbody are the other side's.</summary>
    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Rigidbody2D rigidbody, Vector2 relativeVelocity)
        {
            this.collider = collider;
            this.rigidbody = rigidbody;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider2D collider { get; private set; }

        public Rigidbody2D rigidbody { get; private set; }

        /// <summary>This side's velocity minus the other side's, at the contact.</summary>
        public Vector2 relativeVelocity { get; private set; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }
}
