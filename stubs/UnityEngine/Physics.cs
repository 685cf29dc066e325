// Stand-in for the Unity engine (UnityEngine): plain physics, box and sphere colliders answering rays and overlaps, bodies moved by velocity and gravity and stopped by solid colliders, trigger entry.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Impulse,
        VelocityChange
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        internal virtual bool Raycast(Ray ray, out float distance)
        {
            Bounds box = bounds;
            Vector3 offset = ray.origin - box.center;
            bool inside = Mathf.Abs(offset.x) < box.extents.x && Mathf.Abs(offset.y) < box.extents.y && Mathf.Abs(offset.z) < box.extents.z;
            return box.IntersectRay(ray, out distance) && !inside;
        }

        internal virtual bool Overlaps(Vector3 center, float radius)
        {
            return bounds.SqrDistance(center) <= radius * radius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 scaled = Vector3.Scale(size, scale);
                // Only position and scale are used, so the box stays axis-aligned for raycasts,
                // overlaps, triggers and contacts however the transform is rotated. Unity's
                // BoxCollider turns with its transform.
                return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(scaled.x), Mathf.Abs(scaled.y), Mathf.Abs(scaled.z)));
            }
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
                Vector3 scale = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            }
        }

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.one * WorldRadius * 2f); }
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            Vector3 toCenter = transform.TransformPoint(center) - ray.origin;
            float along = Vector3.Dot(toCenter, ray.direction);
            float squared = WorldRadius * WorldRadius - (toCenter.sqrMagnitude - along * along);
            distance = along - (float)System.Math.Sqrt(Mathf.Max(squared, 0f));
            return squared >= 0f && distance >= 0f;
        }

        internal override bool Overlaps(Vector3 point, float radius)
        {
            return Vector3.Distance(point, transform.TransformPoint(center)) <= radius + WorldRadius;
        }
    }

    /// <summary>
    /// The body only translates. Unlike Unity's Rigidbody, it has no mass, drag, angular velocity,
    /// friction or bounce.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(float x, float y, float z, ForceMode mode)
        {
            AddForce(new Vector3(x, y, z), mode);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            // No mass is kept: Force and Impulse change velocity as if the mass were 1. Unity
            // divides both by the Rigidbody's mass, so the two agree only at Unity's default mass
            // of 1.
            velocity += mode == ForceMode.Force ? force * Time.fixedDeltaTime : force;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Engine.SceneObjects()
                .Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.GetComponents<Collider>())
                .Where(c => c.enabled);
        }

        public static bool Raycast(Ray ray, float maxDistance)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            bool found = false;
            foreach (Collider collider in Colliders(layerMask))
            {
                float distance;
                if (collider.Raycast(ray, out distance) && distance <= nearest)
                {
                    nearest = distance;
                    found = true;
                    hitInfo = new RaycastHit { collider = collider };
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphere(position, radius, ~0);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c => c.Overlaps(position, radius)).ToArray();
        }

        internal static void Step(float delta)
        {
            List<Rigidbody> bodies = Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).ToList();
            foreach (Rigidbody body in bodies.Where(b => !b.isKinematic))
            {
                if (body.useGravity)
                {
                    body.velocity += gravity * delta;
                }
                Move(body, body.velocity * delta);
            }
            List<Collider> colliders = Colliders(~0).ToList();
            HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Collider moving in colliders.Where(c => c.attachedRigidbody != null))
            {
                foreach (Collider other in colliders)
                {
                    if ((moving.isTrigger || other.isTrigger) && other.attachedRigidbody != moving.attachedRigidbody && moving.bounds.Intersects(other.bounds))
                    {
                        KeyValuePair<Collider, Collider> pair = moving.GetInstanceID() < other.GetInstanceID()
                            ? new KeyValuePair<Collider, Collider>(moving, other) : new KeyValuePair<Collider, Collider>(other, moving);
                        now.Add(pair);
                    }
                }
            }
            // Only OnTriggerEnter is sent. Unity also sends OnTriggerStay and OnTriggerExit, and
            // collision messages such as OnCollisionEnter for solid contacts; none of these are
            // raised here.
            foreach (KeyValuePair<Collider, Collider> pair in now.Where(p => !touching.Contains(p)).ToList())
            {
                pair.Key.gameObject.SendMessage("OnTriggerEnter", pair.Value, SendMessageOptions.DontRequireReceiver);
                pair.Value.gameObject.SendMessage("OnTriggerEnter", pair.Key, SendMessageOptions.DontRequireReceiver);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        // Contacts, as Unity's solver gives them to a body with a solid collider: axis by axis, it stops against the solid colliders
        // it was not already inside, and loses its velocity along that axis.
        static void Move(Rigidbody body, Vector3 step)
        {
            Collider own = body.GetComponents<Collider>().FirstOrDefault(c => c.enabled && !c.isTrigger);
            if (own == null)
            {
                body.transform.position += step;
                return;
            }
            List<Collider> solids = Colliders(~0).Where(c => !c.isTrigger && c.attachedRigidbody != body).ToList();
            foreach (Vector3 axis in new[] { Vector3.right, Vector3.up, Vector3.forward })
            {
                float along = Vector3.Dot(step, axis);
                if (along == 0f)
                {
                    continue;
                }
                List<Collider> inside = solids.Where(c => Penetrates(own.bounds, c.bounds)).ToList();
                body.transform.position += axis * along;
                foreach (Collider solid in solids.Where(c => !inside.Contains(c)))
                {
                    Bounds a = own.bounds, b = solid.bounds;
                    if (Penetrates(a, b))
                    {
                        body.transform.position += axis * (along > 0f ? Vector3.Dot(b.min - a.max, axis) : Vector3.Dot(b.max - a.min, axis));
                        body.velocity -= axis * Vector3.Dot(body.velocity, axis);
                    }
                }
            }
        }

        static bool Penetrates(Bounds a, Bounds b)
        {
            Vector3 a0 = a.min, a1 = a.max, b0 = b.min, b1 = b.max;
            return Mathf.Min(a1.x, b1.x) - Mathf.Max(a0.x, b0.x) > 0.001f && Mathf.Min(a1.y, b1.y) - Mathf.Max(a0.y, b0.y) > 0.001f
                && Mathf.Min(a1.z, b1.z) - Mathf.Max(a0.z, b0.z) > 0.001f;
        }

        internal static void Clear()
        {
            touching.Clear();
        }
    }
}
