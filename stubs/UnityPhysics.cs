// Stand-in for Unity (not the engine): plain physics. Bodies move by their velocity each
// step (no gravity, no contact solving); overlapping colliders send the trigger and collision
// messages; Collider.Raycast hits spheres and boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps rigidbodies, colliders and contact bookkeeping as plain state. Physics.Simulate
    /// integrates every body on an active object and gathers the enabled colliders. It then finds
    /// overlapping pairs that neither share a rigidbody nor both lack one, and compares them with
    /// the previous step's contacts to send Enter, Stay and Exit messages to both sides.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size { get { return extents * 2f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        public bool Intersects(Bounds o)
        {
            return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f;
        public bool useGravity = true, isKinematic;
        public CollisionDetectionMode collisionDetectionMode;


        // Forces of every mode wait for the next physics step, as in Unity.
        Vector3 pendingVelocity, pendingAngular;
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { pendingVelocity += Change(force, mode); }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { pendingAngular += Change(torque, mode); }
        /// <summary>
        /// Moves the transform at once, where Unity applies MovePosition during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 p) { transform.position = p; }

        Vector3 Change(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return f * Time.fixedDeltaTime / mass;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f / mass;
                default: return f;
            }
        }

        internal void Integrate(float dt)
        {
            if (isKinematic) return;
            velocity += pendingVelocity; angularVelocity += pendingAngular;
            pendingVelocity = Vector3.zero; pendingAngular = Vector3.zero;
            angularVelocity = Vector3.ClampMagnitude(angularVelocity, maxAngularVelocity);
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            transform.position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 1e-6f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; }
                return null;
            }
        }
        internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }
        public Bounds bounds
        {
            get
            {
                Bounds lb = LocalBounds;
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = lb.center + new Vector3((i & 1) == 0 ? -lb.extents.x : lb.extents.x, (i & 2) == 0 ? -lb.extents.y : lb.extents.y, (i & 4) == 0 ? -lb.extents.z : lb.extents.z);
                    Vector3 w = m.MultiplyPoint3x4(corner);
                    min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                    max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        // The ray against the collider's box in its own space; spheres override this. As in Unity,
        // a disabled collider or one on an inactive object is not in the physics scene.
        public virtual bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            // A ray that starts inside the box hits at its origin with distance 0, where Unity's
            // Collider.Raycast reports no hit for a ray starting inside the collider.
            hit = new RaycastHit();
            if (!enabled || !gameObject.activeInHierarchy) return false;
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
            Bounds b = LocalBounds;
            float tMin = 0f, tMax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < b.min[i] || o[i] > b.max[i]) return false;
                    continue;
                }
                float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return false;
            }
            Vector3 point = transform.localToWorldMatrix.MultiplyPoint3x4(o + d * tMin);
            float distance = (point - ray.origin).magnitude;
            if (distance > maxDistance) return false;
            hit = new RaycastHit { point = point, distance = distance, collider = this };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * radius * 2f); } }
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

        public override bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            if (!enabled || !gameObject.activeInHierarchy) return false;
            Vector3 c = transform.TransformPoint(center), oc = ray.origin - c;
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
            float disc = b * b - q;
            if (disc < 0f) return false;
            float t = -b - (float)Math.Sqrt(disc);
            // An origin inside the sphere likewise gives a hit at distance 0, unlike Unity.
            if (t < 0f) t = q <= 0f ? 0f : -1f;
            if (t < 0f || t > maxDistance) return false;
            hit = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = this };
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;
        /// <summary>
        /// A mesh collider stands for the box around its mesh's vertices, for both overlap and
        /// raycast, where Unity tests the mesh's triangles.
        /// </summary>
        internal override Bounds LocalBounds { get { return sharedMesh == null ? new Bounds() : sharedMesh.bounds; } }
    }

    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { Rigidbody r = rigidbody; return r != null ? r.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
        public Vector3 relativeVelocity;
    }

    public static class Physics
    {
        internal static Dictionary<KeyValuePair<Collider, Collider>, bool> contacts = new Dictionary<KeyValuePair<Collider, Collider>, bool>();

        internal static void Simulate(float dt)
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Rigidbody) ((Rigidbody)c).Integrate(dt);
                    if (c is Collider && ((Collider)c).enabled) colliders.Add((Collider)c);
                }
            }
            Dictionary<KeyValuePair<Collider, Collider>, bool> now = new Dictionary<KeyValuePair<Collider, Collider>, bool>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || !Overlap(a, b)) continue;
                    now[new KeyValuePair<Collider, Collider>(a, b)] = a.isTrigger || b.isTrigger;
                }
            }
            foreach (KeyValuePair<KeyValuePair<Collider, Collider>, bool> pair in now)
            {
                bool stay = contacts.ContainsKey(pair.Key);
                Report(pair.Key.Key, pair.Key.Value, pair.Value, stay ? "Stay" : "Enter");
            }
            foreach (KeyValuePair<KeyValuePair<Collider, Collider>, bool> pair in contacts)
                if (!now.ContainsKey(pair.Key) && pair.Key.Key && pair.Key.Value) Report(pair.Key.Key, pair.Key.Value, pair.Value, "Exit");
            contacts = now;
        }

        static bool Overlap(Collider a, Collider b)
        {
            SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
            if (sa != null && sb != null)
            {
                float r = sa.WorldRadius + sb.WorldRadius;
                return (sa.transform.TransformPoint(sa.center) - sb.transform.TransformPoint(sb.center)).sqrMagnitude <= r * r;
            }
            // Any pair that is not two spheres is compared by world-aligned boxes, where Unity
            // tests the real shapes, so rotated boxes can touch here sooner than in Unity.
            return a.bounds.Intersects(b.bounds);
        }

        static void Report(Collider a, Collider b, bool trigger, string phase)
        {
            Send(a, b, trigger, phase);
            Send(b, a, trigger, phase);
        }

        static void Send(Collider self, Collider other, bool trigger, string phase)
        {
            if (!self || !other) return;
            object argument = trigger ? (object)other : new Collision { collider = other, relativeVelocity = Velocity(other) - Velocity(self) };
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            Engine.SendToObject(self.gameObject, message, argument);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Engine.SendToObject(body.gameObject, message, argument);
        }

        static Vector3 Velocity(Collider c) { Rigidbody r = c.attachedRigidbody; return r == null ? Vector3.zero : r.velocity; }
    }
}
