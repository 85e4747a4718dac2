// Stand-in for Unity's physics, plain: axis-aligned boxes, bodies that forces move (no gravity, no collision
// response), collision messages and rays. Bodies meet the colliders of objects that have no Rigidbody.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Empty here, while Unity's Collider has members such as enabled, isTrigger and bounds.
    /// </summary>
    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        /// <summary>
        /// Internal fields here, where Unity's BoxCollider exposes center and size as public
        /// properties.
        /// </summary>
        internal Vector3 center;
        internal Vector3 size = Vector3.one;

        // The world box: its center and half extents.
        internal void Bounds(out Vector3 middle, out Vector3 half)
        {
            middle = transform.TransformPoint(center);
            Vector3 e = Vector3.Scale(transform.lossyScale, size) / 2;
            Vector3 ax = transform.rotation * new Vector3(e.x, 0, 0);
            Vector3 ay = transform.rotation * new Vector3(0, e.y, 0);
            Vector3 az = transform.rotation * new Vector3(0, 0, e.z);
            half = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
        }
    }

    /// <summary>
    /// A MeshCollider is never hit or touched here, because only box colliders take part, unlike in
    /// Unity.
    /// </summary>
    public class MeshCollider : Collider
    {
    }

    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange,
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Internal here, so scripts cannot read or set velocity as they can in Unity.
        /// </summary>
        internal Vector3 velocity;
        internal readonly List<Collider> touching = new List<Collider>();

        // A mass of 1: a force is an acceleration, an impulse a change of velocity.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // Velocity changes at once here, whereas Unity applies added forces in its next
            // physics step.
            velocity += mode == ForceMode.Force || mode == ForceMode.Acceleration ? force * Time.deltaTime : force;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        /// <summary>
        /// Internal here, so scripts cannot read the distance that Unity's RaycastHit gives them.
        /// </summary>
        internal float distance;
        public Collider collider;
    }

    public static class Physics
    {
        const float Skin = 1e-4f;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            bool hit = false;
            // Only boxes of objects with no Rigidbody can be hit, while Unity's raycast also hits
            // colliders of bodies.
            foreach (BoxCollider box in StaticBoxes())
            {
                box.Bounds(out Vector3 c, out Vector3 h);
                float near = 0, far = maxDistance;
                int axis = -1;
                float side = 0;
                bool inside = true;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float o = Get(origin, i) - Get(c, i), d = Get(dir, i), e = Get(h, i);
                    inside &= Math.Abs(o) < e;
                    if (Math.Abs(d) < 1e-9f)
                    {
                        if (Math.Abs(o) > e)
                        {
                            far = -1;
                        }
                        continue;
                    }
                    float t1 = (-e - o) / d, t2 = (e - o) / d;
                    if (Math.Min(t1, t2) > near)
                    {
                        near = Math.Min(t1, t2);
                        axis = i;
                        side = -Math.Sign(d);
                    }
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (inside || axis < 0 || near > far || (hit && near >= hitInfo.distance))
                {
                    continue;
                }
                hit = true;
                hitInfo.distance = near;
                hitInfo.point = origin + dir * near;
                hitInfo.normal = Set(Vector3.zero, axis, side);
                hitInfo.collider = box;
            }
            return hit;
        }

        // Moves the bodies, then tells each one's scripts of the boxes it came to touch, still touches and left.
        internal static void Step()
        {
            List<BoxCollider> statics = StaticBoxes();
            foreach (GameObject go in Host.objects.ToArray())
            {
                Rigidbody body = go.GetComponent<Rigidbody>();
                if (body == null || !go.activeInHierarchy)
                {
                    continue;
                }
                go.transform.position += body.velocity * Time.deltaTime;
                BoxCollider own = go.GetComponent<BoxCollider>();
                List<Collider> now = new List<Collider>();
                if (own != null)
                {
                    own.Bounds(out Vector3 c, out Vector3 h);
                    foreach (BoxCollider other in statics)
                    {
                        other.Bounds(out Vector3 oc, out Vector3 oh);
                        Vector3 overlap = new Vector3(h.x + oh.x - Math.Abs(c.x - oc.x), h.y + oh.y - Math.Abs(c.y - oc.y), h.z + oh.z - Math.Abs(c.z - oc.z));
                        if (overlap.x <= Skin || overlap.y <= Skin || overlap.z <= Skin)
                        {
                            continue;
                        }
                        now.Add(other);
                        int axis = overlap.x < overlap.y && overlap.x < overlap.z ? 0 : overlap.y < overlap.z ? 1 : 2;
                        ContactPoint contact = new ContactPoint();
                        contact.normal = Set(Vector3.zero, axis, Get(c, axis) >= Get(oc, axis) ? 1 : -1);
                        for (int i = 0; i < 3; i++)
                        {
                            float low = Math.Max(Get(c, i) - Get(h, i), Get(oc, i) - Get(oh, i));
                            float high = Math.Min(Get(c, i) + Get(h, i), Get(oc, i) + Get(oh, i));
                            contact.point = Set(contact.point, i, (low + high) / 2);
                        }
                        Collision collision = new Collision { collider = other, contacts = new[] { contact } };
                        // Only the body's own box meets boxes without bodies, so unlike in Unity,
                        // two bodies never report a collision.
                        go.SendMessage(body.touching.Contains(other) ? "OnCollisionStay" : "OnCollisionEnter", collision);
                    }
                }
                foreach (Collider left in body.touching.ToArray())
                {
                    if (!now.Contains(left))
                    {
                        go.SendMessage("OnCollisionExit", new Collision { collider = left, contacts = new ContactPoint[0] });
                    }
                }
                body.touching.Clear();
                body.touching.AddRange(now);
            }
        }

        static List<BoxCollider> StaticBoxes()
        {
            List<BoxCollider> boxes = new List<BoxCollider>();
            foreach (GameObject go in Host.objects)
            {
                BoxCollider box = go.GetComponent<BoxCollider>();
                if (box != null && go.activeInHierarchy && !InBody(go))
                {
                    boxes.Add(box);
                }
            }
            return boxes;
        }

        static bool InBody(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.gameObject.GetComponent<Rigidbody>() != null)
                {
                    return true;
                }
            }
            return false;
        }

        static float Get(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        static Vector3 Set(Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value;
            else if (axis == 1) v.y = value;
            else v.z = value;
            return v;
        }
    }
}
