// Stand-in for UnityEngine physics, kept plain: colliders are world-space boxes; ray casts, sphere
// overlaps, trigger messages from box overlaps, and rigidbodies that move by velocity and gravity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "GroundLayer", "PlayerLayer", "EnemyLayer", "Boss", "EnemyWeapon" };

        public int value;

        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }

        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        /// <summary>World-space axis-aligned box.</summary>
        public Bounds bounds { get { return WorldBox(LocalCenter, LocalSize); } }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        /// <summary>
        /// Every collider shape is reduced to the world-space axis-aligned box around its local box
        /// in this stub, unlike Unity, which tests the real sphere, capsule or mesh shape, so casts
        /// and overlaps can hit corners that Unity would miss.
        /// </summary>
        Bounds WorldBox(Vector3 c, Vector3 s)
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            Bounds b = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint3x4(c + Vector3.Scale(s * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
            return b;
        }

        public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }
        internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return Vector3.one * radius * 2f; } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Vector3 LocalCenter { get { return center; } }

        internal override Vector3 LocalSize
        {
            get
            {
                Vector3 s = Vector3.one * radius * 2f;
                s[direction] = Math.Max(height, radius * 2f);
                return s;
            }
        }
    }

    /// <summary>
    /// A MeshCollider here is always the unit box around its object, whatever the mesh, unlike
    /// Unity, which collides against the mesh itself.
    /// </summary>
    public class MeshCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        [NonSerialized] Vector3 force;

        public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }

        public void AddForce(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: force += f / mass; break;
                case ForceMode.Acceleration: force += f; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                default: velocity += f; break;
            }
        }

        /// <summary>
        /// Torque is divided by mass here, unlike Unity, which uses the body's inertia tensor.
        /// </summary>
        public void AddTorque(float x, float y, float z) { angularVelocity += new Vector3(x, y, z) / mass; }

        internal void Integrate(float dt)
        {
            if (isKinematic)
            {
                force = Vector3.zero;
                return;
            }
            velocity += (force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            force = Vector3.zero;
            // The body moves straight to its new position with no contact solving in this stub,
            // unlike Unity, where solid colliders push back, so bodies pass through floors and
            // walls here.
            transform.position += velocity * dt;
            if (angularVelocity != Vector3.zero) transform.rotation = Quaternion.Euler(angularVelocity * (dt * Mathf.Rad2Deg)) * transform.rotation;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        internal static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static HashSet<Pair> touching = new HashSet<Pair>();

        struct Pair : IEquatable<Pair>
        {
            public Collider a;
            public Collider b;
            public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b); }
            public override int GetHashCode() { return a.GetInstanceID() * 397 ^ b.GetInstanceID(); }
        }

        static List<Collider> Colliders(int layerMask)
        {
            List<Collider> list = new List<Collider>();
            foreach (Object o in Engine.LiveObjects(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (c.Live && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add(c);
            }
            return list;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo); }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>The sphere is swept as the ray against each box grown by the radius.</summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (Collider c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                b.extents += Vector3.one * radius;
                float d;
                Vector3 n;
                if (!Enter(b, origin, dir, out d, out n) || d > maxDistance || d >= best) continue;
                best = d;
                hitInfo = new RaycastHit { collider = c, distance = d, normal = n, point = origin + dir * d - n * radius };
            }
            return hitInfo.collider != null;
        }

        /// <summary>A box that contains the origin is not hit, as in Unity.</summary>
        static bool Enter(Bounds b, Vector3 o, Vector3 d, out float dist, out Vector3 normal)
        {
            int axis;
            normal = Vector3.zero;
            if (!b.Slab(o, d, out dist, out axis) || dist < 0f || axis < 0) return false;
            normal[axis] = d[axis] > 0f ? -1f : 1f;
            return true;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            List<Collider> hits = new List<Collider>();
            foreach (Collider c in Colliders(layerMask))
                if ((c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) hits.Add(c);
            return hits.ToArray();
        }

        /// <summary>One fixed step: rigidbodies move, then trigger pairs (one side a trigger, one side with a rigidbody) get their messages.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Object o in Engine.LiveObjects(typeof(Rigidbody))) ((Rigidbody)o).Integrate(dt);
            List<Collider> all = Colliders(-1);
            Bounds[] box = all.ConvertAll(c => c.bounds).ToArray();
            Rigidbody[] body = all.ConvertAll(c => c.attachedRigidbody).ToArray();
            HashSet<Pair> now = new HashSet<Pair>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Pairs of two non-trigger colliders are skipped, so OnCollisionEnter,
                    // OnCollisionStay and OnCollisionExit are never sent in this stub, unlike
                    // Unity.
                    if ((!a.isTrigger && !b.isTrigger) || (body[i] == null && body[j] == null) || body[i] == body[j] || !box[i].Intersects(box[j])) continue;
                    now.Add(a.GetInstanceID() < b.GetInstanceID() ? new Pair { a = a, b = b } : new Pair { a = b, b = a });
                }
            foreach (Pair p in now) Send(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (Pair p in touching)
                if (!now.Contains(p) && p.a.Live && p.b.Live) Send(p, "OnTriggerExit");
            touching = now;
        }

        static void Send(Pair p, string message)
        {
            SendSide(p.a, p.b, message);
            SendSide(p.b, p.a, message);
        }

        static void SendSide(Collider self, Collider other, string message)
        {
            if (!self.Live || !other.Live) return;
            Engine.SendTo(self.gameObject, message, other);
            Rigidbody r = self.attachedRigidbody;
            if (r != null && r.gameObject != self.gameObject) Engine.SendTo(r.gameObject, message, other);
        }

        internal static void Reset() { touching = new HashSet<Pair>(); }
    }
}
