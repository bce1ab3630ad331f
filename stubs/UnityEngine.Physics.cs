// Stand-in for the Unity engine (physics queries, colliders, Rigidbody and the navigation agent): plain, it only lets the game's scripts run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Intersects(Bounds other)
        {
            Vector3 a0 = min, a1 = max, b0 = other.min, b1 = other.max;
            return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    /// <summary>
    /// Rigidbody has no members in this stub, unlike Unity's, which carries mass, velocity and the
    /// force methods.
    /// </summary>
    public class Rigidbody : Component { }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // World axis-aligned box around the collider.
        public abstract Bounds bounds { get; }

        // Entry distance of a ray (unit direction) into the shape grown by inflate, and the surface normal there.
        // A ray starting inside does not hit.
        internal abstract bool Cast(Vector3 origin, Vector3 direction, float inflate, out float distance, out Vector3 normal);

        internal Vector3 WorldCenter(Vector3 center) { return transform.TransformPoint(center); }

        internal static bool CastSphere(Vector3 origin, Vector3 direction, Vector3 center, float radius, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            Vector3 oc = origin - center;
            float b = Vector3.Dot(oc, direction);
            float c = oc.sqrMagnitude - radius * radius;
            if (c <= 0)
                return false;
            float disc = b * b - c;
            if (disc < 0)
                return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0)
                return false;
            distance = t;
            normal = (origin + direction * t - center) / radius;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        public override Bounds bounds
        {
            get { float r = WorldRadius; return new Bounds(WorldCenter(center), new Vector3(r, r, r) * 2f); }
        }

        internal override bool Cast(Vector3 origin, Vector3 direction, float inflate, out float distance, out Vector3 normal)
        {
            return CastSphere(origin, direction, WorldCenter(center), WorldRadius + inflate, out distance, out normal);
        }
    }

    // Axis-aligned (rotation ignored), scaled by lossyScale.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(WorldCenter(center), new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z)));
            }
        }

        internal override bool Cast(Vector3 origin, Vector3 direction, float inflate, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            Bounds b = bounds;
            // For a sphere cast, the box is grown by the radius on every side with square corners.
            // It can therefore report hits at edges and corners that Unity's exact sphere sweep,
            // which rounds them, would miss.
            Vector3 lo = b.min - Vector3.one * inflate, hi = b.max + Vector3.one * inflate;
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { direction.x, direction.y, direction.z };
            float[] l = { lo.x, lo.y, lo.z };
            float[] h = { hi.x, hi.y, hi.z };
            bool inside = true;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (o[i] <= l[i] || o[i] >= h[i])
                    inside = false;
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < l[i] || o[i] > h[i])
                        return false;
                    continue;
                }
                float t1 = (l[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tNear) { tNear = t1; axis = i; }
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar || tFar < 0)
                    return false;
            }
            if (inside || axis < 0 || tNear < 0)
                return false;
            distance = tNear;
            float[] n = { 0, 0, 0 };
            n[axis] = d[axis] > 0 ? -1 : 1;
            normal = new Vector3(n[0], n[1], n[2]);
            return true;
        }
    }

    // Upright capsule along the world Y axis.
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z)); } }
        float WorldHeight { get { return height * Math.Abs(transform.lossyScale.y); } }

        public override Bounds bounds
        {
            get
            {
                float r = WorldRadius, half = Math.Max(WorldHeight / 2f, r);
                return new Bounds(WorldCenter(center), new Vector3(r, half, r) * 2f);
            }
        }

        internal override bool Cast(Vector3 origin, Vector3 direction, float inflate, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            Vector3 c = WorldCenter(center);
            float r = WorldRadius + inflate;
            float half = Math.Max(WorldHeight / 2f - WorldRadius, 0f);
            Vector3 top = c + Vector3.up * half, bottom = c - Vector3.up * half;

            float y = Math.Max(bottom.y, Math.Min(top.y, origin.y));
            if ((origin - new Vector3(c.x, y, c.z)).sqrMagnitude <= r * r)
                return false;

            bool found = false;
            float best = float.PositiveInfinity;
            float a = direction.x * direction.x + direction.z * direction.z;
            if (a > 1e-9f)
            {
                float ox = origin.x - c.x, oz = origin.z - c.z;
                float b = ox * direction.x + oz * direction.z;
                float cc = ox * ox + oz * oz - r * r;
                float disc = b * b - a * cc;
                if (disc >= 0)
                {
                    float t = (-b - (float)Math.Sqrt(disc)) / a;
                    float py = origin.y + direction.y * t;
                    if (t >= 0 && py >= bottom.y && py <= top.y)
                    {
                        found = true;
                        best = t;
                        Vector3 p = origin + direction * t;
                        normal = new Vector3(p.x - c.x, 0, p.z - c.z) / r;
                    }
                }
            }
            float ts;
            Vector3 ns;
            if (CastSphere(origin, direction, top, r, out ts, out ns) && ts < best && (origin + direction * ts).y >= top.y)
            {
                found = true; best = ts; normal = ns;
            }
            if (CastSphere(origin, direction, bottom, r, out ts, out ns) && ts < best && (origin + direction * ts).y <= bottom.y)
            {
                found = true; best = ts; normal = ns;
            }
            distance = best;
            return found;
        }
    }

    public static class Physics
    {
        // Every layer but "Ignore Raycast" (2).
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, radius, direction, out hitInfo, maxDistance, layerMask);
        }

        // The nearest enabled collider on an active object whose layer is in the mask. Triggers are left
        // out, as the game's physics settings have it: projectiles and sight lines pass through ranges
        // and pickups.
        static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            if (direction.sqrMagnitude < 1e-12f)
                return false;
            Vector3 dir = direction.normalized;
            bool found = false;
            float best = maxDistance;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                float t;
                Vector3 n;
                if (c.Cast(origin, dir, radius, out t, out n) && t <= best)
                {
                    found = true;
                    best = t;
                    hitInfo.collider = c;
                    hitInfo.distance = t;
                    hitInfo.normal = n;
                    hitInfo.point = origin + dir * t - n * radius;
                }
            }
            return found;
        }
    }

    // Walks straight toward its destination at speed while enabled and not stopped, stopping within stoppingDistance.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        [NonSerialized] Vector3 destination;
        [NonSerialized] bool hasPath;
        [NonSerialized] bool stopped;
        [NonSerialized] Vector3 currentVelocity;
        [NonSerialized] Vector3 wantedVelocity;

        public Vector3 velocity { get { return currentVelocity; } }
        public Vector3 desiredVelocity { get { return wantedVelocity; } }

        bool Working { get { return enabled && gameObject.activeInHierarchy; } }

        public bool SetDestination(Vector3 target)
        {
            if (!Working)
                return false;
            destination = target;
            hasPath = true;
            return true;
        }

        public void Stop()
        {
            if (Working)
                stopped = true;
        }

        public void Resume()
        {
            if (Working)
                stopped = false;
        }

        void OnDisable()
        {
            hasPath = false;
            stopped = false;
            currentVelocity = wantedVelocity = Vector3.zero;
        }

        internal static void MoveAll(float deltaTime)
        {
            foreach (NavMeshAgent agent in Object.FindObjectsOfType<NavMeshAgent>())
                if (agent.live)
                    agent.Step(deltaTime);
        }

        void Step(float deltaTime)
        {
            currentVelocity = wantedVelocity = Vector3.zero;
            if (!hasPath || stopped)
                return;
            Vector3 to = destination - transform.position;
            float distance = to.magnitude;
            if (distance <= stoppingDistance || distance < 1e-4f)
                return;
            Vector3 direction = to / distance;
            // Full speed is reached at once, and the turn below is immediate. Unity's agent
            // instead speeds up, brakes and turns according to its acceleration and angularSpeed.
            wantedVelocity = direction * speed;
            float step = Math.Min(speed * deltaTime, distance - stoppingDistance);
            transform.position += direction * step;
            if (deltaTime > 0)
                currentVelocity = direction * (step / deltaTime);
            Vector3 flat = new Vector3(direction.x, 0, direction.z);
            if (flat.sqrMagnitude > 1e-6f)
                transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
