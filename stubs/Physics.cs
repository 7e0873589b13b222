// Stand-in for Unity's physics (not Unity's code): rigidbodies moved by their forces, axis-aligned box
// colliders, trigger and collision messages, solid floors and walls, and rays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity;
        public bool useGravity = true;
        internal Vector3 force;
        public void AddForce(Vector3 force) => this.force += force;
    }

    // a box of size around its transform
    public class Collider : Component
    {
        /// <summary>
        /// Size and isTrigger sit on Collider itself, so AddComponent&lt;Collider&gt; works in this
        /// stub. In Unity, Collider is abstract and a BoxCollider is needed. This box also ignores
        /// the transform's rotation, while a Unity BoxCollider turns with it.
        /// </summary>
        public Vector3 size = new(1, 1, 1);
        public bool isTrigger;
        internal Vector3 min => transform.position - size * 0.5f;
        internal Vector3 max => transform.position + size * 0.5f;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        public static Vector3 gravity = new(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new();

        internal static void Step()
        {
            foreach (Rigidbody rb in Engine.Find<Rigidbody>())
            {
                rb.velocity += (rb.force / rb.mass + (rb.useGravity ? gravity : Vector3.zero)) * Time.deltaTime;
                rb.force = Vector3.zero;
                rb.transform.position += rb.velocity * Time.deltaTime;
            }
            List<Collider> colliders = Engine.Find<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.GetComponent<Rigidbody>(), rb = b.GetComponent<Rigidbody>();
                    if (ra == null && rb == null || a.gameObject == b.gameObject || !overlap(a, b)) continue;
                    now.Add((a, b));
                    bool was = touching.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        // Only OnTriggerEnter is sent, once per new overlap. Unity also sends
                        // OnTriggerStay and OnTriggerExit, and this stub never sends
                        // OnCollisionExit.
                        if (was) continue;
                        Engine.Send(a.gameObject, "OnTriggerEnter", b);
                        Engine.Send(b.gameObject, "OnTriggerEnter", a);
                        continue;
                    }
                    // Only a body that meets a collider without a rigidbody is pushed out. Two
                    // overlapping rigidbodies stay overlapping, where Unity would separate them.
                    if (rb == null) pushOut(ra, a, b);
                    else if (ra == null) pushOut(rb, b, a);
                    string message = was ? "OnCollisionStay" : "OnCollisionEnter";
                    Engine.Send(a.gameObject, message, new Collision { gameObject = b.gameObject });
                    Engine.Send(b.gameObject, message, new Collision { gameObject = a.gameObject });
                }
            touching = now;
        }

        static bool overlap(Collider a, Collider b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            for (int i = 0; i < 3; i++)
                if (amin[i] >= bmax[i] || bmin[i] >= amax[i]) return false;
            return true;
        }

        // moves the body out of the other box along the axis where it went in least, and stops it along that axis
        static void pushOut(Rigidbody body, Collider mine, Collider other)
        {
            Vector3 position = body.transform.position, velocity = body.velocity;
            int axis = 0;
            float least = float.MaxValue, shift = 0;
            for (int i = 0; i < 3; i++)
            {
                float up = other.max[i] - mine.min[i], down = mine.max[i] - other.min[i];
                if (Math.Min(up, down) >= least) continue;
                least = Math.Min(up, down);
                axis = i;
                shift = up < down ? up : -down;
            }
            position[axis] += shift;
            velocity[axis] = 0;
            body.transform.position = position;
            body.velocity = velocity;
        }

        // the nearest box along the ray, passing over any box that holds the origin
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            foreach (Collider c in Engine.Find<Collider>())
            {
                Vector3 min = c.min, max = c.max;
                float near = 0, far = hitInfo.collider == null ? maxDistance : hitInfo.distance;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    inside &= origin[i] > min[i] && origin[i] < max[i];
                    if (Math.Abs(d[i]) < 1e-6f)
                    {
                        if (origin[i] < min[i] || origin[i] > max[i]) near = float.MaxValue;
                        continue;
                    }
                    float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (!inside && near <= far) hitInfo = new RaycastHit { collider = c, distance = near };
            }
            return hitInfo.collider != null;
        }
    }
}
