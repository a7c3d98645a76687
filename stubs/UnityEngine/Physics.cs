// Stand-in for Unity's physics, plainly: colliders are boxes in world space, raycasts and sphere checks
// with layer masks, trigger enter/exit messages, rigidbodies moved by their velocity, joints.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Impulse }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 min => center - size / 2;
        public Vector3 max => center + size / 2;
        public bool Intersects(Bounds o) =>
            min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.one;
        /// <summary>The box in world space (the object's rotation is not applied).</summary>
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var size = Vector3.Scale(LocalSize, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(LocalCenter), size);
            }
        }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool Live => enabled && !destroyed && gameObject.live && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 LocalCenter => center;
        /// <summary>
        /// A sphere is handled as its bounding cube, unlike Unity, so rays and overlap checks also
        /// hit the cube's corners.
        /// </summary>
        internal override Vector3 LocalSize => Vector3.one * radius * 2;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool isKinematic;
        public bool useGravity = true;

        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            // mode is ignored and every force is applied as an impulse, which matches Unity only
            // for ForceMode.Impulse.
            if (!isKinematic) velocity += force / mass;
        }
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor;
        public Vector3 connectedAnchor;
        public bool autoConfigureConnectedAnchor = true;
        [NonSerialized] internal Rigidbody configuredFor;
    }

    public class FixedJoint : Joint { }
    public class SpringJoint : Joint { }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public const int AllLayers = ~0;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers = true;

        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() =>
            EngineHost.FindObjects(typeof(Collider)).Cast<Collider>().Where(c => c.Live).ToList();

        static bool InMask(Collider c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;
        static bool HitsTriggers(QueryTriggerInteraction q) => q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            hit = default;
            direction = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (var c in Colliders())
            {
                if (!InMask(c, layerMask) || (c.isTrigger && !HitsTriggers(q))) continue;
                if (RayBox(origin, direction, c.bounds, out float d) && d <= maxDistance && d < best)
                {
                    best = d;
                    hit = new RaycastHit { point = origin + direction * d, distance = d, collider = c };
                }
            }
            return best < float.PositiveInfinity;
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);

        /// <summary>
        /// An origin inside the box gives a hit at distance 0, unlike Unity, whose raycasts miss
        /// colliders they start inside.
        /// </summary>
        static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float dist)
        {
            float tmin = 0, tmax = float.PositiveInfinity;
            dist = 0;
            Vector3 mn = b.min, mx = b.max;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < mn[i] || o[i] > mx[i]) return false;
                    continue;
                }
                float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
                if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            dist = tmin;
            return true;
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            foreach (var c in Colliders())
            {
                if (!InMask(c, layerMask) || (c.isTrigger && !HitsTriggers(q))) continue;
                var b = c.bounds;
                Vector3 p = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
                if ((p - position).sqrMagnitude <= radius * radius) return true;
            }
            return false;
        }

        internal static void Forget(Component c)
        {
            if (c is Collider col) touching.RemoveWhere(p => p.Item1 == col || p.Item2 == col);
        }

        /// <summary>Moves rigidbodies and jointed bodies, then sends trigger enter/exit for overlaps that began or ended.</summary>
        internal static void Step(float dt)
        {
            // Unlike Unity, bodies are not pushed apart when they meet: only landing on a solid
            // collider from above is handled.
            foreach (Rigidbody rb in EngineHost.FindObjects(typeof(Rigidbody)).Cast<Rigidbody>().ToList())
            {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                var before = rb.transform.position;
                rb.transform.position = before + rb.velocity * dt;
                if (rb.useGravity && RestOnGround(rb, before))
                {
                    // Ground friction slows a sliding body (about 6 units/s each second).
                    var flat = new Vector3(rb.velocity.x, 0, rb.velocity.z);
                    flat = Vector3.MoveTowards(flat, Vector3.zero, 6 * dt);
                    rb.velocity = new Vector3(flat.x, rb.velocity.y, flat.z);
                }
            }
            foreach (Joint j in EngineHost.FindObjects(typeof(Joint)).Cast<Joint>().ToList())
            {
                if (j.connectedBody == null) continue;
                var body = j.connectedBody.transform;
                if (j.autoConfigureConnectedAnchor && j.configuredFor != j.connectedBody)
                {
                    j.configuredFor = j.connectedBody;
                    j.connectedAnchor = body.InverseTransformPoint(j.transform.TransformPoint(j.anchor));
                }
                // Both FixedJoint and SpringJoint snap the anchor onto the connected point, unlike
                // Unity, where a SpringJoint stretches and pulls back; rotation is not joined here
                // either.
                j.transform.position += body.TransformPoint(j.connectedAnchor) - j.transform.TransformPoint(j.anchor);
            }

            var cols = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int k = i + 1; k < cols.Count; k++)
                {
                    Collider a = cols[i], b = cols[k];
                    // Any pair with a trigger gets messages, unlike Unity, which needs a Rigidbody
                    // on one side; solid pairs get no OnCollision messages.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.gameObject == b.gameObject) continue;
                    if (a.bounds.Intersects(b.bounds)) now.Add(Key(a, b));
                }
            foreach (var p in now.Where(p => !touching.Contains(p)).ToList()) { touching.Add(p); Send(p, "OnTriggerEnter"); }
            foreach (var p in touching.Where(p => !now.Contains(p)).ToList())
            {
                touching.Remove(p);
                if (p.Item1.Live && p.Item2.Live) Send(p, "OnTriggerExit");
            }
        }

        static (Collider, Collider) Key(Collider a, Collider b) => a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);

        static void Send((Collider a, Collider b) p, string message)
        {
            Deliver(p.a, p.b, message);
            Deliver(p.b, p.a, message);
        }

        static void Deliver(Collider self, Collider other, string message)
        {
            if (!self.Live || !other.Live) return;
            var targets = self.gameObject.GetComponents<MonoBehaviour>().ToList();
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.AddRange(rb.gameObject.GetComponents<MonoBehaviour>());
            foreach (var mb in targets)
                Messages.Invoke(mb, message, other);
        }

        /// <summary>A falling body stops on top of a solid collider it passes into.</summary>
        static bool RestOnGround(Rigidbody rb, Vector3 before)
        {
            var own = rb.GetComponentsInChildren<Collider>().Where(c => c.Live && !c.isTrigger).ToList();
            if (own.Count == 0 || rb.velocity.y > 0) return false;
            float bottom = own.Min(c => c.bounds.min.y);
            foreach (var c in Colliders())
            {
                if (c.isTrigger || own.Contains(c) || c.transform.IsChildOf(rb.transform)) continue;
                var b = c.bounds;
                var mine = own[0].bounds;
                if (mine.max.x < b.min.x || mine.min.x > b.max.x || mine.max.z < b.min.z || mine.min.z > b.max.z) continue;
                float fallen = before.y - rb.transform.position.y;
                if (bottom < b.max.y && bottom + fallen >= b.max.y - 0.01f)
                {
                    rb.transform.position += new Vector3(0, b.max.y - bottom, 0);
                    rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
                    return true;
                }
            }
            return false;
        }
    }
}
