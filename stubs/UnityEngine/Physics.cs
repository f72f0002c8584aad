// Stand-in for Unity's physics, kept plain: rigidbodies without gravity, sphere and box colliders
// (boxes axis-aligned), overlap tests each fixed step with collision and trigger messages, bounces,
// and raycasts. Also the Camera, for its screen rays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Impulse
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += mode == ForceMode.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }

        internal Vector3 WorldCenter
        {
            get { return transform.TransformPoint(center); }
        }

        // Closest point of this collider to p.
        internal abstract Vector3 Closest(Vector3 p);
        internal abstract bool Contains(Vector3 p);
        internal abstract bool Intersect(Ray ray, out float distance);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 c = WorldCenter;
            Vector3 d = p - c;
            return d.magnitude <= WorldRadius ? p : c + d.normalized * WorldRadius;
        }

        internal override bool Contains(Vector3 p)
        {
            return (p - WorldCenter).sqrMagnitude < WorldRadius * WorldRadius;
        }

        internal override bool Intersect(Ray ray, out float distance)
        {
            Vector3 m = ray.origin - WorldCenter;
            float b = Vector3.Dot(m, ray.direction);
            float c = m.sqrMagnitude - WorldRadius * WorldRadius;
            float disc = b * b - c;
            distance = -b - (float)Math.Sqrt(Math.Max(disc, 0));
            return disc >= 0 && distance >= 0;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal Vector3 Min { get { return WorldCenter - Half; } }
        internal Vector3 Max { get { return WorldCenter + Half; } }

        Vector3 Half
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2f;
            }
        }

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 min = Min, max = Max;
            return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
        }

        // The outward normal of the face nearest to a point inside, and the distance to it.
        internal Vector3 NearestFace(Vector3 p, out float gap)
        {
            Vector3 min = Min, max = Max;
            float[] gaps = { p.x - min.x, max.x - p.x, p.y - min.y, max.y - p.y, p.z - min.z, max.z - p.z };
            int face = Array.IndexOf(gaps, gaps.Min());
            gap = gaps[face];
            float[] n = new float[3];
            n[face / 2] = face % 2 == 0 ? -1 : 1;
            return new Vector3(n[0], n[1], n[2]);
        }

        internal override bool Contains(Vector3 p)
        {
            Vector3 min = Min, max = Max;
            return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
        }

        internal override bool Intersect(Ray ray, out float distance)
        {
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { Min.x, Min.y, Min.z };
            float[] hi = { Max.x, Max.y, Max.z };
            float near = float.MinValue, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                        far = -1;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2)
                {
                    float t = t1;
                    t1 = t2;
                    t2 = t;
                }
                near = Math.Max(near, t1);
                far = Math.Min(far, t2);
            }
            distance = near;
            return near <= far && near >= 0;
        }
    }

    public class Collision
    {
        /// <summary>
        /// Only the other collider is carried. Unity's Collision also gives contact points and
        /// relative velocity, which this stub has no members for.
        /// </summary>
        public Collider collider;

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        public Transform transform
        {
            get
            {
                Rigidbody body = collider.attachedRigidbody;
                return body != null ? body.transform : collider.transform;
            }
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders()
        {
            return Host.LiveComponents().OfType<Collider>().Where(c => c.enabled).ToList();
        }

        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            bool found = false;
            // The layer plays no part here. Unity's default raycast skips objects on the Ignore
            // Raycast layer and, unless set otherwise, does hit triggers.
            foreach (Collider c in Colliders())
            {
                float distance;
                // Triggers, and colliders the ray starts inside, are not hit.
                if (c.isTrigger || c.Contains(ray.origin) || !c.Intersect(ray, out distance))
                    continue;
                if (!found || distance < hit.distance)
                {
                    found = true;
                    hit.distance = distance;
                    hit.point = ray.origin + ray.direction * distance;
                    hit.collider = c;
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
        {
            return Raycast(new Ray(origin, direction), out hit);
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Host.LiveComponents().OfType<Rigidbody>().ToList())
            {
                body.velocity *= Mathf.Clamp01(1f - body.drag * dt);
                body.transform.position += body.velocity * dt;
            }

            List<Collider> colliders = Colliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || a.destroyed || b.destroyed)
                        continue;
                    Vector3 normal;
                    float depth;
                    if (!Overlap(a, b, out normal, out depth))
                        continue;
                    now.Add((a, b));
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger)
                        Resolve(ra, rb, normal, depth);
                    if (touching.Contains((a, b)))
                        continue;
                    if (trigger)
                    {
                        Tell(a, "OnTriggerEnter", b);
                        Tell(b, "OnTriggerEnter", a);
                    }
                    else
                    {
                        Tell(a, "OnCollisionEnter", new Collision { collider = b });
                        Tell(b, "OnCollisionEnter", new Collision { collider = a });
                    }
                }
            }
            foreach ((Collider a, Collider b) in touching)
            {
                // Only solid pairs that part get an exit message. Unity also sends OnTriggerExit
                // when a trigger pair parts, and Stay messages on each step while pairs touch, and
                // neither happens in this stub.
                if (!now.Contains((a, b)) && !a.isTrigger && !b.isTrigger)
                {
                    Tell(a, "OnCollisionExit", new Collision { collider = b });
                    Tell(b, "OnCollisionExit", new Collision { collider = a });
                }
            }
            touching = now;
        }

        static void Tell(Collider c, string message, object arg)
        {
            Host.Send(c.gameObject, message, arg);
            Rigidbody body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject)
                Host.Send(body.gameObject, message, arg);
        }

        // normal points from b to a.
        static bool Overlap(Collider a, Collider b, out Vector3 normal, out float depth)
        {
            normal = Vector3.zero;
            depth = 0;
            SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
            if (sa != null || sb != null)
            {
                SphereCollider s = sa ?? sb;
                Collider other = sa != null ? b : a;
                Vector3 c = s.WorldCenter;
                Vector3 p = other is SphereCollider ? ((SphereCollider)other).WorldCenter : other.Closest(c);
                float reach = s.WorldRadius + (other is SphereCollider ? ((SphereCollider)other).WorldRadius : 0);
                Vector3 d = c - p;
                if (d.sqrMagnitude >= reach * reach)
                    return false;
                depth = reach - d.magnitude;
                normal = d.sqrMagnitude > 1e-8f ? d.normalized : Vector3.up;
                if (d.sqrMagnitude <= 1e-8f && other is BoxCollider)
                {
                    // The centre went inside the box: out through the nearest face.
                    float gap;
                    normal = ((BoxCollider)other).NearestFace(c, out gap);
                    depth = gap + s.WorldRadius;
                }
                if (s == sb)
                    normal = -normal;
                return true;
            }
            BoxCollider ba = (BoxCollider)a, bb = (BoxCollider)b;
            Vector3 aMin = ba.Min, aMax = ba.Max, bMin = bb.Min, bMax = bb.Max;
            float dx = Math.Min(aMax.x, bMax.x) - Math.Max(aMin.x, bMin.x);
            float dy = Math.Min(aMax.y, bMax.y) - Math.Max(aMin.y, bMin.y);
            float dz = Math.Min(aMax.z, bMax.z) - Math.Max(aMin.z, bMin.z);
            if (dx <= 0 || dy <= 0 || dz <= 0)
                return false;
            Vector3 between = ba.WorldCenter - bb.WorldCenter;
            if (dx <= dy && dx <= dz)
                normal = new Vector3(Mathf.Sign(between.x), 0, 0);
            else if (dz <= dy)
                normal = new Vector3(0, 0, Mathf.Sign(between.z));
            else
                normal = new Vector3(0, Mathf.Sign(between.y), 0);
            depth = Math.Min(dx, Math.Min(dy, dz));
            return true;
        }

        // Pushes the moving bodies apart and reflects a velocity that points into the other.
        static void Resolve(Rigidbody ra, Rigidbody rb, Vector3 normal, float depth)
        {
            // The push is split evenly whatever the masses, or given wholly to the only moving
            // body. Unity's solver weighs the correction by mass, so the heavier body moves less.
            float share = ra != null && rb != null ? 0.5f : 1f;
            if (ra != null)
                Bounce(ra, normal, depth * share);
            if (rb != null)
                Bounce(rb, -normal, depth * share);
        }

        static void Bounce(Rigidbody body, Vector3 normal, float depth)
        {
            body.transform.position += normal * depth;
            float into = Vector3.Dot(body.velocity, normal);
            if (into < 0)
                body.velocity -= normal * (2f * into);
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float aspect = (float)Screen.width / Screen.height;
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * tan * aspect, (position.y / Screen.height * 2f - 1f) * tan, 1f);
            // The ray starts at the camera's own position here. Unity's perspective ray starts on
            // the near clip plane.
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3((local.x / local.z / (tan * aspect) + 1f) / 2f * Screen.width,
                (local.y / local.z / tan + 1f) / 2f * Screen.height, local.z);
        }
    }
}
