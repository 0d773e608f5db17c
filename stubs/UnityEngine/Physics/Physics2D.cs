// Stand-in for Unity's Physics2D: gravity, the layer collision matrix, OverlapCircle, and the fixed
// step the frame loop runs (Step): bodies integrate, solid colliders push dynamic bodies out along
// the smallest axis, and contacts that begin, go on and end become OnCollision*2D / OnTrigger*2D
// messages to both sides.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics2D
    {
        /// <summary>Solids this close count as touching, so a resting body stays in contact.</summary>
        private const float Skin = 0.02f;

        /// <summary>Slower impacts than this do not bounce, as in Unity.</summary>
        private const float BounceThreshold = 1f;

        private static readonly int[] IgnoredLayers = new int[32];

        private static readonly List<Entry> _entries = new List<Entry>();

        private static Dictionary<Pair, Contact> _contacts = new Dictionary<Pair, Contact>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        static Physics2D()
        {
            EngineHost.Resetting += () =>
            {
                gravity = new Vector2(0f, -9.81f);
                System.Array.Clear(IgnoredLayers, 0, IgnoredLayers.Length);
                _contacts.Clear();
            };
        }

        /// <summary>Sets whether colliders on the two layers meet at all (the project's layer matrix).</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                IgnoredLayers[layer1] |= 1 << layer2;
                IgnoredLayers[layer2] |= 1 << layer1;
            }
            else
            {
                IgnoredLayers[layer1] &= ~(1 << layer2);
                IgnoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        /// <summary>A live collider (trigger or solid) on the mask's layers that the circle overlaps, or null.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            // The layer mask has no default here, while Unity's OverlapCircle defaults to all
            // raycast layers and also takes minDepth and maxDepth. Each box is tested axis-aligned
            // at its transform's position, whereas Unity's box colliders turn with the transform.
            var probe = new Shape2D { IsCircle = true, Center = point, Radius = radius };
            Vector2 normal;
            foreach (var collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider.isActiveAndEnabled && (layerMask & (1 << collider.gameObject.layer)) != 0
                    && Depth(probe, collider.GetShape(), Vector2.zero, out normal) >= 0f)
                {
                    return collider;
                }
            }
            return null;
        }

        /// <summary>One fixed step: integrate the bodies, push dynamic bodies out of solids, then send the contact messages.</summary>
        internal static void Step(float dt)
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (body.gameObject.activeInHierarchy)
                {
                    var before = body.position;
                    body.Integrate(dt);
                    body.Moved = body.position - before;
                    body.ContactVelocity = body.velocity;
                }
            }

            var entries = _entries;
            entries.Clear();
            foreach (var collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider.isActiveAndEnabled)
                {
                    entries.Add(new Entry(collider));
                }
            }

            var candidates = new List<Contact>();
            for (int i = 0; i < entries.Count; i++)
            {
                var a = entries[i];
                if (a.Body == null)
                {
                    continue;
                }
                for (int j = 0; j < entries.Count; j++)
                {
                    var b = entries[j];
                    if (j == i || (b.Body != null && j < i) || ReferenceEquals(a.Body, b.Body) || !Near(a.Shape, b.Shape)
                        || (IgnoredLayers[a.Layer] & (1 << b.Layer)) != 0)
                    {
                        continue;
                    }
                    bool trigger = a.Collider.isTrigger || b.Collider.isTrigger;
                    if (trigger || a.Body.IsDynamic || (b.Body != null && b.Body.IsDynamic))
                    {
                        candidates.Add(new Contact(a, b, trigger));
                    }
                }
            }

            for (int pass = 0; pass < 2; pass++)
            {
                foreach (var contact in candidates)
                {
                    if (!contact.Trigger)
                    {
                        Resolve(contact.A, contact.B);
                    }
                }
            }

            var current = new Dictionary<Pair, Contact>();
            Vector2 n;
            foreach (var contact in candidates)
            {
                float depth = Depth(contact.A.Shape, contact.B.Shape, Vector2.zero, out n);
                if (contact.Trigger ? depth > 0f : depth > -Skin)
                {
                    current[new Pair(contact.A.Collider, contact.B.Collider)] = contact;
                }
            }

            var previous = _contacts;
            _contacts = current;
            foreach (var pair in previous)
            {
                if (!current.ContainsKey(pair.Key))
                {
                    SendBoth(pair.Value, "Exit");
                }
            }
            foreach (var pair in current)
            {
                if (!previous.ContainsKey(pair.Key))
                {
                    SendBoth(pair.Value, "Enter");
                }
                else if (!pair.Value.Trigger)
                {
                    // Only solid contacts get a Stay message here. Unity also sends
                    // OnTriggerStay2D every step while a trigger overlaps, but this stub sends
                    // triggers only Enter and Exit.
                    SendBoth(pair.Value, "Stay");
                }
            }
        }

        /// <summary>The broad phase: bounding boxes within a margin of each other.</summary>
        private static bool Near(Shape2D a, Shape2D b)
        {
            var reach = (a.IsCircle ? new Vector2(a.Radius, a.Radius) : a.Half) + (b.IsCircle ? new Vector2(b.Radius, b.Radius) : b.Half);
            return Mathf.Abs(a.Center.x - b.Center.x) < reach.x + 0.1f && Mathf.Abs(a.Center.y - b.Center.y) < reach.y + 0.1f;
        }

        private static void Resolve(Entry a, Entry b)
        {
            bool aDynamic = a.Body != null && a.Body.IsDynamic;
            bool bDynamic = b.Body != null && b.Body.IsDynamic;
            var relativeMove = (a.Body != null ? a.Body.Moved : Vector2.zero) - (b.Body != null ? b.Body.Moved : Vector2.zero);
            Vector2 n;
            float depth = Depth(a.Shape, b.Shape, relativeMove, out n);
            if (depth <= 0f)
            {
                return;
            }
            // The bodies here have no mass, so two dynamic bodies each take half the push. Unity
            // shares the response by the bodies' masses.
            float share = aDynamic && bDynamic ? 0.5f : 1f;
            float bounce = Mathf.Max(Bounciness(a.Collider), Bounciness(b.Collider));
            float friction = (float)System.Math.Sqrt(Friction(a.Collider) * Friction(b.Collider));
            if (aDynamic)
            {
                Push(a.Body, n * (depth * share), bounce, friction);
            }
            if (bDynamic)
            {
                Push(b.Body, -n * (depth * share), bounce, friction);
            }
        }

        private static float Bounciness(Collider2D collider)
        {
            return collider.sharedMaterial != null ? collider.sharedMaterial.bounciness : 0f;
        }

        private static float Friction(Collider2D collider)
        {
            return collider.sharedMaterial != null ? collider.sharedMaterial.friction : 0.4f;
        }

        /// <summary>
        /// Moves the body (and its colliders' shapes) out along n and takes away its velocity into
        /// the contact; a body resting on top also loses sideways speed to friction.
        /// </summary>
        private static void Push(Rigidbody2D body, Vector2 delta, float bounce, float friction)
        {
            delta = body.Freeze(delta);
            body.position += delta;
            foreach (var entry in _entries)
            {
                if (ReferenceEquals(entry.Body, body))
                {
                    entry.Shape.Center += delta;
                }
            }
            var n = delta.normalized;
            float into = Vector2.Dot(body.velocity, n);
            if (into < 0f)
            {
                body.velocity -= n * (into * (-into > BounceThreshold ? 1f + bounce : 1f));
            }
            // Friction acts only when the push points mostly upward, with n.y above 0.7, so the
            // body is resting on top. A wall or ceiling contact takes no sideways speed away,
            // whereas Unity applies friction along every contact surface.
            if (n.y > 0.7f)
            {
                var v = body.velocity;
                float slow = friction * Mathf.Abs(gravity.y * body.gravityScale) * Time.fixedDeltaTime;
                body.velocity = new Vector2(Mathf.Abs(v.x) <= slow ? 0f : v.x - Mathf.Sign(v.x) * slow, v.y);
            }
        }

        /// <summary>
        /// How far a overlaps b (negative: the gap between them), with n the direction that moves
        /// a out. Two boxes separate along the axis on which they did not overlap before moving
        /// by relativeMove, else along the smaller overlap.
        /// </summary>
        private static float Depth(Shape2D a, Shape2D b, Vector2 relativeMove, out Vector2 n)
        {
            var d = a.Center - b.Center;
            if (a.IsCircle && b.IsCircle)
            {
                float distance = d.magnitude;
                n = distance > 1e-6f ? d / distance : Vector2.up;
                return a.Radius + b.Radius - distance;
            }
            if (!a.IsCircle && b.IsCircle)
            {
                float depth = Depth(b, a, -relativeMove, out n);
                n = -n;
                return depth;
            }
            float dx = a.Half.x + b.Half.x - Mathf.Abs(d.x);
            float dy = a.Half.y + b.Half.y - Mathf.Abs(d.y);
            if (a.IsCircle)
            {
                // Circle a against box b: from the box's closest point, or out through the nearest edge.
                var closest = new Vector2(Mathf.Clamp(a.Center.x, b.Center.x - b.Half.x, b.Center.x + b.Half.x),
                    Mathf.Clamp(a.Center.y, b.Center.y - b.Half.y, b.Center.y + b.Half.y));
                var away = a.Center - closest;
                float distance = away.magnitude;
                if (distance > 1e-6f)
                {
                    n = away / distance;
                    return a.Radius - distance;
                }
                dx = b.Half.x - Mathf.Abs(d.x) + a.Radius;
                dy = b.Half.y - Mathf.Abs(d.y) + a.Radius;
            }
            else if (dx > 0f && dy > 0f)
            {
                var before = d - relativeMove;
                bool overlappedX = a.Half.x + b.Half.x - Mathf.Abs(before.x) > 1e-3f;
                bool overlappedY = a.Half.y + b.Half.y - Mathf.Abs(before.y) > 1e-3f;
                if (overlappedX != overlappedY)
                {
                    bool alongY = overlappedX;
                    n = alongY ? new Vector2(0f, d.y >= 0f ? 1f : -1f) : new Vector2(d.x >= 0f ? 1f : -1f, 0f);
                    return alongY ? dy : dx;
                }
            }
            n = dy < dx ? new Vector2(0f, d.y >= 0f ? 1f : -1f) : new Vector2(d.x >= 0f ? 1f : -1f, 0f);
            return Mathf.Min(dx, dy);
        }

        private static void SendBoth(Contact contact, string phase)
        {
            Send(contact.A, contact.B, contact.Trigger, phase);
            Send(contact.B, contact.A, contact.Trigger, phase);
        }

        /// <summary>Tells self's GameObject about other, unless either side has been destroyed.</summary>
        private static void Send(Entry self, Entry other, bool trigger, string phase)
        {
            if (self.Collider == null || other.Collider == null)
            {
                return;
            }
            if (trigger)
            {
                self.Collider.gameObject.SendMessage("OnTrigger" + phase + "2D", other.Collider);
                return;
            }
            var relative = Velocity(self.Body) - Velocity(other.Body);
            var collision = new Collision2D(other.Collider, other.Body, relative);
            self.Collider.gameObject.SendMessage("OnCollision" + phase + "2D", collision);
        }

        private static Vector2 Velocity(Rigidbody2D body)
        {
            return body != null ? body.ContactVelocity : Vector2.zero;
        }

        /// <summary>A live collider this step, with its body, layer and world shape.</summary>
        private class Entry
        {
            public readonly Collider2D Collider;
            public readonly Rigidbody2D Body;
            public readonly int Layer;
            public Shape2D Shape;

            public Entry(Collider2D collider)
            {
                Collider = collider;
                Body = collider.GetComponentInParent<Rigidbody2D>();
                Layer = collider.gameObject.layer;
                Shape = collider.GetShape();
            }
        }

        private class Contact
        {
            public readonly Entry A;
            public readonly Entry B;
            public readonly bool Trigger;

            public Contact(Entry a, Entry b, bool trigger)
            {
                A = a;
                B = b;
                Trigger = trigger;
            }
        }

        /// <summary>Two colliders in either order.</summary>
        private struct Pair : System.IEquatable<Pair>
        {
            private readonly Collider2D _a;
            private readonly Collider2D _b;

            public Pair(Collider2D a, Collider2D b)
            {
                _a = a;
                _b = b;
            }

            public bool Equals(Pair other)
            {
                return (ReferenceEquals(_a, other._a) && ReferenceEquals(_b, other._b))
                    || (ReferenceEquals(_a, other._b) && ReferenceEquals(_b, other._a));
            }

            public override bool Equals(object obj)
            {
                return obj is Pair && Equals((Pair)obj);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(_a) ^ RuntimeHelpers.GetHashCode(_b);
            }
        }
    }
}
