// Stand-in for Unity's 2D colliders (Collider2D, BoxCollider2D, CircleCollider2D), PhysicsMaterial2D
// and Collision2D: axis-aligned boxes and circles placed at the transform's world position plus
// offset, scaled by the absolute lossy scale; Physics2D does the work with them (it uses a
// material's bounciness; friction is only kept).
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

        public Vector2 offset { get; set; }

        public PhysicsMaterial2D sharedMaterial { get; set; }

        internal abstract Shape2D GetShape();

        internal Vector2 WorldCenter(out Vector3 scale)
        {
            var s = transform.lossyScale;
            scale = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 1f);
            return transform.TransformPoint(offset);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Shape2D GetShape()
        {
            Vector3 scale;
            var center = WorldCenter(out scale);
            return new Shape2D { Center = center, Half = new Vector2(size.x * scale.x, size.y * scale.y) * 0.5f };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape2D GetShape()
        {
            Vector3 scale;
            var center = WorldCenter(out scale);
            return new Shape2D { IsCircle = true, Center = center, Radius = radius * Mathf.Max(scale.x, scale.y) };
        }
    }

    /// <summary>A contact as one side sees it: collider and rigidbody are the other side's.</summary>
    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Collider2D otherCollider, Rigidbody2D rigidbody, Vector2 relativeVelocity)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
            this.rigidbody = rigidbody;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider2D collider { get; private set; }

        public Collider2D otherCollider { get; private set; }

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
