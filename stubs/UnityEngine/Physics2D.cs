// Stand-in for the Unity engine's 2D physics (Rigidbody2D, Collider2D, BoxCollider2D,
// CircleCollider2D, PolygonCollider2D, Physics2D): not Box2D. A plain step on Engine.FixedStep:
// bodies that are not kinematic fall under Physics2D.gravity; overlapping convex shapes are pushed
// apart along the shallowest axis, lose the velocity that carries them into each other and are
// slowed by friction, so that they come to rest. Nothing rotates.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public float mass = 1f;
        public Vector2 velocity;
        public bool isKinematic;

        public Rigidbody2D() { Physics2D.Track(this); }

        internal bool Moves { get { return !isKinematic && mass > 0f; } }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        protected Collider2D() { Physics2D.Track(this); }

        internal bool Live { get { return !destroyed && enabled && gameObject != null && gameObject.activeInHierarchy; } }
        internal Rigidbody2D Body { get { return GetComponentInParent<Rigidbody2D>(); } }
        internal Vector2 World(Vector2 local) { return transform.TransformPoint(local + offset); }

        /// <summary>The shape in world space: a circle (centre, radius) or a convex polygon.</summary>
        internal abstract Physics2D.Shape Shape();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Physics2D.Shape Shape()
        {
            var h = size / 2f;
            return new Physics2D.Shape(new[] { World(new Vector2(-h.x, -h.y)), World(new Vector2(h.x, -h.y)), World(h), World(new Vector2(-h.x, h.y)) });
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Physics2D.Shape Shape()
        {
            var s = transform.lossyScale;
            return new Physics2D.Shape(World(Vector2.zero), radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)));
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        /// <summary>The corners of a convex polygon, in local space.</summary>
        public Vector2[] points = new Vector2[0];

        /// <summary>
        /// Unity also accepts a concave outline for this collider; this stub tests the points as
        /// one convex polygon.
        /// </summary>
        internal override Physics2D.Shape Shape() { return new Physics2D.Shape(points.Select(World).ToArray()); }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        /// <summary>Coulomb friction between all shapes (Unity's default material), and the push-out passes per step.</summary>
        const float Friction = 0.4f;
        const int Iterations = 8;

        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static bool hooked;

        internal static void Track(Rigidbody2D body) { Hook(); bodies.Add(body); }
        internal static void Track(Collider2D collider) { Hook(); colliders.Add(collider); }

        static void Hook()
        {
            if (hooked) return;
            hooked = true;
            Engine.FixedStep += Step;
            Engine.Resetting += () => { bodies.Clear(); colliders.Clear(); gravity = new Vector2(0f, -9.81f); };
        }

        /// <summary>The first enabled collider that the circle overlaps, or null.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius)
        {
            var circle = new Shape(point, radius);
            // Unity's two-argument OverlapCircle checks only the default raycast layers, but here
            // every live collider on any layer counts, and the first one in creation order is
            // returned.
            return colliders.FirstOrDefault(c => c.Live && Overlap(circle, c.Shape(), out _, out _));
        }

        static void Step()
        {
            bodies.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            float dt = Time.fixedDeltaTime;
            // Each moving body gets the full gravity here, because Unity's per-body gravityScale
            // and drag have no counterpart in this stub.
            foreach (var b in bodies.Where(b => b.Moves && b.gameObject.activeInHierarchy))
            {
                b.velocity += gravity * dt;
                b.transform.position += (Vector3)(b.velocity * dt);
            }
            var live = colliders.Where(c => c.Live).ToArray();
            var pairs = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                    pairs.Add((live[i], live[j]));
            for (int pass = 0; pass < Iterations; pass++)
            {
                bool last = pass == Iterations - 1;
                // The last pass goes up from the bottom, each lower piece holding as if fixed, so a
                // pile at rest keeps no speed.
                if (last) pairs = pairs.OrderBy(p => Mathf.Min(p.Item1.Shape().centre.y, p.Item2.Shape().centre.y)).ToList();
                foreach (var (a, b) in pairs) Resolve(a, b, pass == 0, last);
            }
        }

        /// <summary>Pushes an overlapping pair apart by inverse mass; on the first pass also slows
        /// their sliding by friction; always takes away their closing speed along the normal.</summary>
        static void Resolve(Collider2D a, Collider2D b, bool impulse, bool lowerHolds)
        {
            // Nothing in this step sends OnCollisionEnter2D or the other collision messages that
            // Unity sends on contact: a contact only moves the bodies apart and changes their
            // velocities.
            Rigidbody2D ba = a.Body, bb = b.Body;
            float ia = ba != null && ba.Moves ? 1f / ba.mass : 0f, ib = bb != null && bb.Moves ? 1f / bb.mass : 0f;
            if (ia + ib == 0f || ba == bb) return;
            Shape sa = a.Shape(), sb = b.Shape();
            if (lowerHolds && ia > 0f && ib > 0f)
            {
                if (sa.centre.y < sb.centre.y) ia = 0f; else ib = 0f;
            }
            Vector2 n;
            float depth;
            if (!Overlap(sa, sb, out n, out depth)) return;
            if (ia > 0f) ba.transform.position -= (Vector3)(n * (depth * ia / (ia + ib)));
            if (ib > 0f) bb.transform.position += (Vector3)(n * (depth * ib / (ia + ib)));
            Vector2 va = ia > 0f ? ba.velocity : Vector2.zero, vb = ib > 0f ? bb.velocity : Vector2.zero;
            var rel = vb - va;
            float closing = Vector2.Dot(rel, n);
            if (closing >= 0f) return;
            var tangent = rel - n * closing;
            float slide = tangent.magnitude;
            float grip = impulse ? Mathf.Min(slide, -closing * Friction) : 0f;
            var change = n * -closing + (slide > 0f ? tangent * (-grip / slide) : Vector2.zero);
            if (ia > 0f) ba.velocity -= change * (ia / (ia + ib));
            if (ib > 0f) bb.velocity += change * (ib / (ia + ib));
        }

        internal struct Shape
        {
            public readonly Vector2[] corners;
            public readonly Vector2 centre;
            public readonly float radius;

            public Shape(Vector2 centre, float radius) { corners = null; this.centre = centre; this.radius = radius; }
            public Shape(Vector2[] corners)
            {
                this.corners = corners;
                radius = 0f;
                var sum = Vector2.zero;
                foreach (var c in corners) sum += c;
                centre = corners.Length > 0 ? sum / corners.Length : Vector2.zero;
            }

            public void Project(Vector2 axis, out float min, out float max)
            {
                if (corners == null)
                {
                    min = Vector2.Dot(centre, axis) - radius;
                    max = min + 2f * radius;
                    return;
                }
                min = float.MaxValue;
                max = float.MinValue;
                foreach (var c in corners)
                {
                    float p = Vector2.Dot(c, axis);
                    min = Mathf.Min(min, p);
                    max = Mathf.Max(max, p);
                }
            }
        }

        /// <summary>Separating axes: whether the shapes overlap, the normal from a to b and the depth.</summary>
        static bool Overlap(Shape a, Shape b, out Vector2 normal, out float depth)
        {
            normal = Vector2.zero;
            depth = float.MaxValue;
            var axes = new List<Vector2>();
            AddEdgeNormals(a, axes);
            AddEdgeNormals(b, axes);
            if (a.corners == null && b.corners == null) axes.Add(b.centre - a.centre);
            else if (a.corners == null) axes.Add(Nearest(b, a.centre) - a.centre);
            else if (b.corners == null) axes.Add(b.centre - Nearest(a, b.centre));
            foreach (var raw in axes)
            {
                float len = raw.magnitude;
                if (len < 1e-6f) continue;
                var axis = raw / len;
                float minA, maxA, minB, maxB;
                a.Project(axis, out minA, out maxA);
                b.Project(axis, out minB, out maxB);
                float overlap = Mathf.Min(maxA - minB, maxB - minA);
                if (overlap <= 0f) return false;
                if (overlap < depth)
                {
                    depth = overlap;
                    normal = axis;
                }
            }
            if (depth == float.MaxValue) return false;
            if (Vector2.Dot(b.centre - a.centre, normal) < 0f) normal = normal * -1f;
            return true;
        }

        static void AddEdgeNormals(Shape s, List<Vector2> axes)
        {
            if (s.corners == null) return;
            for (int i = 0; i < s.corners.Length; i++)
            {
                var edge = s.corners[(i + 1) % s.corners.Length] - s.corners[i];
                axes.Add(new Vector2(-edge.y, edge.x));
            }
        }

        static Vector2 Nearest(Shape polygon, Vector2 point)
        {
            return polygon.corners.OrderBy(c => (c - point).sqrMagnitude).First();
        }
    }

    public partial class Component
    {
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
    }
}
