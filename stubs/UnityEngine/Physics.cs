// Stand-in for the Unity engine's 3D physics (Rigidbody, BoxCollider, SphereCollider, CapsuleCollider,
// Collision, Physics): not PhysX. Each collider is the axis-aligned box around its shape. Every fixed
// step a rigidbody that is not kinematic gains Physics.gravity (when useGravity), loses the frozen parts
// of its velocity and moves one axis at a time, stopped where it would run into a solid collider; then
// overlapping pairs with a rigidbody get OnTriggerEnter/Stay/Exit (either side a trigger) or, with a body
// that is not kinematic, OnCollisionEnter/Stay/Exit. No rotation, friction, bounce or mass.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints { FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        public Rigidbody() { Physics.Use(); }

        public void Sleep()
        {
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        protected Collider() { Physics.Use(); }

        internal Rigidbody Body { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>Centre and half size of the shape in its own space.</summary>
        internal abstract void LocalBox(out Vector3 centre, out Vector3 half);

        /// <summary>The world box: the shape's box scaled, turned and placed by the transform.</summary>
        internal void WorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 centre, half;
            LocalBox(out centre, out half);
            var s = transform.lossyScale;
            var r = transform.rotation;
            var ax = r * new Vector3(half.x * s.x, 0, 0);
            var ay = r * new Vector3(0, half.y * s.y, 0);
            var az = r * new Vector3(0, 0, half.z * s.z);
            var extent = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            var world = transform.TransformPoint(centre);
            min = world - extent;
            max = world + extent;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override void LocalBox(out Vector3 c, out Vector3 half) { c = center; half = size / 2f; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override void LocalBox(out Vector3 c, out Vector3 half) { c = center; half = Vector3.one * radius; }
    }

    /// <summary>direction: 0 = x, 1 = y, 2 = z, the axis of height.</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override void LocalBox(out Vector3 c, out Vector3 half)
        {
            c = center;
            half = Physics.With(Vector3.one * radius, direction, Mathf.Max(height / 2f, radius));
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        /// <summary>Points away from the other collider.</summary>
        public Vector3 normal;
    }

    /// <summary>What OnCollisionEnter/Stay/Exit get: the other side and where they touch.</summary>
    public class Collision
    {
        internal Collider other;
        public GameObject gameObject { get { return other.gameObject; } }
        public Transform transform { get { return other.transform; } }
        public ContactPoint[] contacts { get; internal set; }
    }

    public partial class Component
    {
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
    }

    public static class Physics
    {
        const float Eps = 1e-4f;
        static readonly Vector3 defaultGravity = new Vector3(0, -9.81f, 0);
        static readonly bool[,] ignored = new bool[32, 32];
        /// <summary>Pairs touching after the last step, and whether the pair is a trigger pair.</summary>
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        public static Vector3 gravity = defaultGravity;

        static Physics()
        {
            Engine.FixedStep += Step;
            Engine.Resetting += Reset;
        }

        /// <summary>Hooks the step on the first rigidbody or collider made.</summary>
        internal static void Use() { }

        static void Reset()
        {
            gravity = defaultGravity;
            Array.Clear(ignored, 0, ignored.Length);
            touching.Clear();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        internal static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }
        internal static Vector3 With(Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value; else if (axis == 1) v.y = value; else v.z = value;
            return v;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 amin, amax, bmin, bmax;
            a.WorldBox(out amin, out amax);
            b.WorldBox(out bmin, out bmax);
            for (int i = 0; i < 3; i++)
                if (Get(amin, i) >= Get(bmax, i) - Eps || Get(amax, i) <= Get(bmin, i) + Eps) return false;
            return true;
        }

        static bool Meet(Collider a, Collider b)
        {
            return a != b && a.Body != b.Body && !ignored[a.gameObject.layer, b.gameObject.layer];
        }

        static void Step()
        {
            var colliders = Engine.FindObjects(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToList();
            var bodies = Engine.FindObjects(typeof(Rigidbody)).Cast<Rigidbody>().Where(b => !b.isKinematic).ToList();
            var blocked = new Dictionary<(Collider, Collider), Vector3>();
            float dt = Time.fixedDeltaTime;
            foreach (var body in bodies)
            {
                var v = body.useGravity ? body.velocity + gravity * dt : body.velocity;
                for (int i = 0; i < 3; i++)
                    if ((body.constraints & (RigidbodyConstraints)(2 << i)) != 0) v = With(v, i, 0f);
                body.velocity = v;
            }
            for (int axis = 0; axis < 3; axis++)
            {
                // The body in front moves first, so bodies moving together do not run into each other.
                foreach (var body in bodies.OrderByDescending(b => Get(b.transform.position, axis) * Math.Sign(Get(b.velocity, axis))))
                    Move(body, axis, colliders, blocked, dt);
            }
            SendEvents(colliders, blocked);
        }

        /// <summary>Moves a body along one axis and backs it off the solid colliders it ran into.</summary>
        static void Move(Rigidbody body, int axis, List<Collider> colliders, Dictionary<(Collider, Collider), Vector3> blocked, float dt)
        {
            float d = Get(body.velocity, axis) * dt;
            if (d == 0f || !body.gameObject.activeInHierarchy) return;
            var pairs = (from a in colliders where !a.isTrigger && a.Body == body
                         from b in colliders where !b.isTrigger && Meet(a, b)
                         select (a, b)).ToList();
            // A pair already deep in each other before the move does not stop it, so a body can leave.
            var inside = new HashSet<(Collider, Collider)>(pairs.Where(p => Depth(p.a, p.b, axis, d) > 0.01f));
            var t = body.transform;
            t.position = With(t.position, axis, Get(t.position, axis) + d);
            var hits = pairs.Where(p => !inside.Contains(p) && Overlap(p.a, p.b)).Select(p => (p, depth: Depth(p.a, p.b, axis, d))).ToList();
            if (hits.Count == 0) return;
            float back = hits.Max(h => h.depth);
            t.position = With(t.position, axis, Get(t.position, axis) - Math.Sign(d) * back);
            body.velocity = With(body.velocity, axis, 0f);
            foreach (var h in hits.Where(h => h.depth >= back - Eps))
                blocked[h.p] = With(Vector3.zero, axis, -Math.Sign(d));
        }

        /// <summary>How far a is inside b along the axis it moves by d.</summary>
        static float Depth(Collider a, Collider b, int axis, float d)
        {
            Vector3 amin, amax, bmin, bmax;
            a.WorldBox(out amin, out amax);
            b.WorldBox(out bmin, out bmax);
            if (!Overlap(a, b)) return 0f;
            return d > 0 ? Get(amax, axis) - Get(bmin, axis) : Get(bmax, axis) - Get(amin, axis);
        }

        static void SendEvents(List<Collider> colliders, Dictionary<(Collider, Collider), Vector3> blocked)
        {
            var now = new Dictionary<(Collider, Collider), bool>();
            var normals = new Dictionary<(Collider, Collider), Vector3>();
            foreach (var a in colliders)
            {
                var ab = a.Body;
                if (ab == null) continue;
                foreach (var b in colliders)
                {
                    var bb = b.Body;
                    if (!Meet(a, b) || bb != null && b.GetInstanceID() < a.GetInstanceID()) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (Overlap(a, b)) now[(a, b)] = true;
                        continue;
                    }
                    if (ab.isKinematic && (bb == null || bb.isKinematic)) continue;
                    Vector3 n;
                    if (blocked.TryGetValue((a, b), out n)) normals[(a, b)] = n;
                    else if (blocked.TryGetValue((b, a), out n)) normals[(a, b)] = -n;
                    else if (Overlap(a, b)) normals[(a, b)] = Apart(a, b);
                    else continue;
                    now[(a, b)] = false;
                }
            }
            var before = touching;
            touching = now;
            foreach (var pair in now)
            {
                var phase = before.ContainsKey(pair.Key) ? "Stay" : "Enter";
                if (pair.Value) Trigger(pair.Key, phase);
                else Collide(pair.Key, phase, normals[pair.Key]);
            }
            // A pair ends with Exit only while both sides are still there; a removed side says nothing.
            foreach (var pair in before.Where(p => !now.ContainsKey(p.Key)))
            {
                var a = pair.Key.Item1;
                var b = pair.Key.Item2;
                if (!a || !b || !a.enabled || !b.enabled || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
                if (pair.Value) Trigger(pair.Key, "Exit");
                else Collide(pair.Key, "Exit", Apart(a, b));
            }
        }

        static void Trigger((Collider a, Collider b) pair, string phase)
        {
            pair.a.gameObject.SendMessage("OnTrigger" + phase, pair.b, SendMessageOptions.DontRequireReceiver);
            pair.b.gameObject.SendMessage("OnTrigger" + phase, pair.a, SendMessageOptions.DontRequireReceiver);
        }

        static void Collide((Collider a, Collider b) pair, string phase, Vector3 normal)
        {
            var point = Meeting(pair.a, pair.b);
            pair.a.gameObject.SendMessage("OnCollision" + phase, new Collision { other = pair.b, contacts = new[] { new ContactPoint { point = point, normal = normal } } }, SendMessageOptions.DontRequireReceiver);
            pair.b.gameObject.SendMessage("OnCollision" + phase, new Collision { other = pair.a, contacts = new[] { new ContactPoint { point = point, normal = -normal } } }, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>The centre of the boxes' common part (a face when they touch).</summary>
        static Vector3 Meeting(Collider a, Collider b)
        {
            Vector3 amin, amax, bmin, bmax;
            a.WorldBox(out amin, out amax);
            b.WorldBox(out bmin, out bmax);
            return (Vector3.Max(amin, bmin) + Vector3.Min(amax, bmax)) / 2f;
        }

        /// <summary>The axis along which a is least inside b, pointing from b to a.</summary>
        static Vector3 Apart(Collider a, Collider b)
        {
            Vector3 amin, amax, bmin, bmax;
            a.WorldBox(out amin, out amax);
            b.WorldBox(out bmin, out bmax);
            int best = 0;
            float least = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float depth = Mathf.Min(Get(amax, i) - Get(bmin, i), Get(bmax, i) - Get(amin, i));
                if (depth < least) { least = depth; best = i; }
            }
            float side = Get(amin, best) + Get(amax, best) >= Get(bmin, best) + Get(bmax, best) ? 1f : -1f;
            return With(Vector3.zero, best, side);
        }
    }
}
