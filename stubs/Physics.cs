// Stand-in for the Unity engine's physics and camera: box colliders, raycasts, rigidbodies moved by
// their velocity with OnCollisionEnter on a new overlap, and an orthographic camera. Plain own code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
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
        public float distance;
        public Collider collider;

        public Transform transform => collider?.transform;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Collider : Component
    {
        internal virtual bool Intersect(Ray ray, out float distance)
        {
            distance = 0;
            return false;
        }

        internal virtual (Vector3 min, Vector3 max) Bounds() => (Vector3.zero, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>Slab test in the box's own space; a ray that starts inside the box misses it.</summary>
        internal override bool Intersect(Ray ray, out float distance)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, half = { size.x / 2, size.y / 2, size.z / 2 };
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                if (MathF.Abs(ds[i]) < 1e-9f)
                {
                    if (MathF.Abs(os[i]) > half[i]) return false;
                    continue;
                }
                float t1 = (-half[i] - os[i]) / ds[i], t2 = (half[i] - os[i]) / ds[i];
                near = MathF.Max(near, MathF.Min(t1, t2));
                far = MathF.Min(far, MathF.Max(t1, t2));
            }
            distance = near;
            return near <= far && near > 0;
        }

        internal override (Vector3 min, Vector3 max) Bounds()
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + Vector3.Scale(size / 2, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1));
                Vector3 p = transform.TransformPoint(corner);
                min = new Vector3(MathF.Min(min.x, p.x), MathF.Min(min.y, p.y), MathF.Min(min.z, p.z));
                max = new Vector3(MathF.Max(max.x, p.x), MathF.Max(max.y, p.y), MathF.Max(max.z, p.z));
            }
            return (min, max);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        private static IEnumerable<Collider> Colliders() =>
            Engine.objects.Where(o => o.Live).SelectMany(o => o.components.OfType<Collider>()).ToList();

        /// <summary>The nearest hit of the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            // Every collider on a live object is tested, with no layer mask. Unity's default
            // raycast skips the Ignore Raycast layer.
            foreach (Collider c in Colliders())
            {
                if (c.Intersect(ray, out float d) && d < hitInfo.distance)
                {
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * d, distance = d, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>Whether anything is hit within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            Ray ray = new Ray(origin, direction);
            return Colliders().Any(c => c.Intersect(ray, out float d) && d <= maxDistance);
        }

        /// <summary>Moves rigidbodies by their velocity, then reports each new overlap to both objects.</summary>
        internal static void Step()
        {
            List<Rigidbody> bodies = Engine.objects.Where(o => o.Live).SelectMany(o => o.components.OfType<Rigidbody>()).ToList();
            // A body moves only by its velocity, with no gravity and no push-back on contact. A
            // Unity Rigidbody falls under gravity by default and is separated from what it hits.
            foreach (Rigidbody body in bodies) body.transform.position += body.velocity * Time.deltaTime;
            List<Collider> all = Colliders().ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in bodies.SelectMany(b => b.gameObject.components.OfType<Collider>()))
            {
                foreach (Collider b in all)
                {
                    if (a.gameObject == b.gameObject || now.Contains((b, a)) || !Overlap(a.Bounds(), b.Bounds())) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)) || touching.Contains((b, a))) continue;
                    foreach (Behaviour x in a.gameObject.components.OfType<Behaviour>().ToList())
                        Engine.Call(x, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                    foreach (Behaviour x in b.gameObject.components.OfType<Behaviour>().ToList())
                        Engine.Call(x, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                }
            }
            touching = now;
        }

        /// <summary>
        /// Overlap compares world-space axis-aligned boxes that enclose each rotated box, so
        /// rotated boxes can count as touching when their corners only come near each other. Unity
        /// collides the exact oriented boxes.
        /// </summary>
        private static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080 here. Unity reports the real window size.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    /// <summary>An orthographic camera looking along its forward axis.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main =>
            Engine.objects.Where(o => o.Live && o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Ray ScreenPointToRay(Vector3 position)
        {
            // The camera is always orthographic in this stub. A Unity Camera is perspective unless
            // set otherwise, and its rays then spread out from the camera position.
            float halfHeight = orthographicSize, halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 offset = new Vector3((position.x / Screen.width * 2 - 1) * halfWidth, (position.y / Screen.height * 2 - 1) * halfHeight, 0);
            return new Ray(transform.position + transform.rotation * offset, transform.forward);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);

        /// <summary>The screen pixel whose ray passes through the world point.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = orthographicSize, halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3((local.x / halfWidth + 1) / 2 * Screen.width, (local.y / halfHeight + 1) / 2 * Screen.height, local.z);
        }
    }
}
