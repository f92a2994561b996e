// Stand-in for the Unity engine: plain physics of spheres and boxes, and the camera's screen maths.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Never applied in this stub: Step does not turn bodies, unlike Unity, which rotates a
        /// body by its angular velocity.
        /// </summary>
        public Vector3 angularVelocity;
        public bool useGravity = true;
        internal Vector3 force;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        // Mass 1: the force changes the velocity over the next step.
        public void AddForce(Vector3 force)
        {
            this.force += force;
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;

        public abstract Vector3 ClosestPoint(Vector3 position);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            return transform.position + offset.normalized * Mathf.Clamp(offset.magnitude, 0, radius);
        }
    }

    // A box turns with its object.
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            local = new Vector3(Mathf.Clamp(local.x, -size.x / 2, size.x / 2), Mathf.Clamp(local.y, -size.y / 2, size.y / 2), Mathf.Clamp(local.z, -size.z / 2, size.z / 2));
            return transform.position + transform.rotation * local;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        // Pairs that overlapped at the last step.
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<T> Live<T>() where T : Component =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        // Finds the nearest collider that a sphere swept along the ray touches.
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float nearest = float.MaxValue;
            foreach (Collider c in Live<Collider>())
            {
                // Nearest points of the ray and the collider, by turns until they settle.
                Vector3 onRay = ray.origin, onCollider = onRay;
                for (int i = 0; i < 16; i++)
                {
                    onCollider = c.ClosestPoint(onRay);
                    onRay = ray.origin + ray.direction * Mathf.Max(0, Vector3.Dot(onCollider - ray.origin, ray.direction));
                }

                float gap = (onCollider - onRay).magnitude;
                float distance = Vector3.Dot(onRay - ray.origin, ray.direction) - Mathf.Sqrt(Mathf.Max(0, radius * radius - gap * gap));
                // A collider that the sphere already overlaps at the origin can be reported here,
                // unlike Unity, whose SphereCast does not detect colliders the sphere starts
                // inside.
                if (gap <= radius && distance < nearest)
                {
                    nearest = distance;
                    hitInfo.collider = c;
                }
            }

            return hitInfo.collider;
        }

        // Overlap of a sphere and another collider; normal points from b to a.
        static bool Overlap(Collider a, Collider b, out Vector3 point, out Vector3 normal, out float depth)
        {
            // Two boxes never touch in this stub, unlike Unity, where box colliders collide with
            // each other.
            if (a is BoxCollider && b is BoxCollider)
            {
                // No scene needs a box against a box.
                point = normal = Vector3.zero;
                depth = 0;
                return false;
            }

            if (a is BoxCollider)
            {
                bool hit = Overlap(b, a, out point, out normal, out depth);
                normal = -normal;
                return hit;
            }

            Vector3 centre = a.transform.position;
            point = b.ClosestPoint(centre);
            float distance = (centre - point).magnitude;
            normal = distance > 1e-5f ? (centre - point) / distance : (centre - b.transform.position).normalized;
            depth = ((SphereCollider)a).radius - distance;
            return depth > 0;
        }

        // Moves the bodies, sends Enter and Exit messages, then bounces solid bodies out.
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Live<Rigidbody>())
            {
                rb.velocity += (rb.force + (rb.useGravity ? new Vector3(0, -9.81f) : Vector3.zero)) * dt;
                rb.force = Vector3.zero;
                rb.position += rb.velocity * dt;
            }

            List<Collider> colliders = Live<Collider>().ToList();
            var now = new Dictionary<(Collider, Collider), (Vector3 point, Vector3 normal, float depth)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject != b.gameObject && (a.GetComponent<Rigidbody>() || b.GetComponent<Rigidbody>())
                        && Overlap(a, b, out Vector3 point, out Vector3 normal, out float depth))
                    {
                        now[(a, b)] = (point, normal, depth);
                    }
                }
            }

            var ended = touching.Where(p => !now.ContainsKey(p)).ToList();
            var begun = now.Keys.Where(p => !touching.Contains(p)).ToList();
            touching = new HashSet<(Collider, Collider)>(now.Keys);
            foreach (var p in ended)
            {
                Notify(p.Item1, p.Item2, Vector3.zero, "Exit");
            }

            foreach (var p in begun)
            {
                Notify(p.Item1, p.Item2, now[p].point, "Enter");
            }

            foreach (var p in now)
            {
                if (!p.Key.Item1.isTrigger && !p.Key.Item2.isTrigger)
                {
                    Bounce(p.Key.Item1, p.Value.normal, p.Value.depth);
                    Bounce(p.Key.Item2, -p.Value.normal, p.Value.depth);
                }
            }
        }

        static void Notify(Collider a, Collider b, Vector3 point, string phase)
        {
            if (!Engine.Live(a) || !Engine.Live(b))
            {
                return;
            }

            if (a.isTrigger || b.isTrigger)
            {
                Engine.SendTo(a.gameObject, "OnTrigger" + phase, b);
                Engine.SendTo(b.gameObject, "OnTrigger" + phase, a);
                return;
            }

            ContactPoint[] contacts = { new ContactPoint { point = point } };
            Engine.SendTo(a.gameObject, "OnCollision" + phase, new Collision { gameObject = b.gameObject, contacts = contacts });
            Engine.SendTo(b.gameObject, "OnCollision" + phase, new Collision { gameObject = a.gameObject, contacts = contacts });
        }

        // A body moving into the other gets that part of its velocity reversed and leaves the overlap.
        static void Bounce(Collider c, Vector3 normal, float depth)
        {
            Rigidbody rb = c ? c.GetComponent<Rigidbody>() : null;
            float into = rb ? Vector3.Dot(rb.velocity, normal) : 0;
            if (into < 0)
            {
                // The inward part of the velocity is reversed in full, a perfectly elastic bounce,
                // unlike Unity, whose default physics material has zero bounciness.
                rb.velocity -= 2 * into * normal;
                rb.position += normal * depth;
            }
        }
    }

    // Orthographic, looking along +z, on an 800 x 600 screen.
    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Any active object's camera will do, the first found, whatever its tag, unlike Unity,
        /// which picks an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = orthographicSize / 300;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - 400) * unitsPerPixel, c.y + (position.y - 300) * unitsPerPixel, c.z + position.z);
        }

        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y)), new Vector3(0, 0, 1));
    }
}
