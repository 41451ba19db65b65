// Stand-in for the engine's physics and camera: box triggers each fixed step, box raycasts, a perspective camera.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        /// <summary>
        /// A collider that is not a box has zero-size bounds at its transform's position in this
        /// stub, unlike Unity, whose colliders report their real extent.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal bool Live => !destroyed && enabled && go.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size, corner)));
                }
                return b;
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        /// <summary>
        /// Mass is ignored here (as if it were 1) and velocity changes at once; Unity's default
        /// force mode divides by mass and applies the change at the next physics step.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force * Time.fixedDeltaTime;
    }

    public class Collider2D : Behaviour { }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider?.gameObject;
    }

    public static class Physics
    {
        internal static readonly List<Collider> colliders = new List<Collider>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        internal static void Clear() { colliders.Clear(); touching.Clear(); gravity = new Vector3(0, -9.81f, 0); }

        static void Send(Collider c, Collider other, string message)
        {
            foreach (MonoBehaviour mb in c.gameObject.GetComponents<MonoBehaviour>())
                if (mb.awoken) Engine.Call(mb, message, other);
        }

        internal static void Step()
        {
            colliders.RemoveAll(c => c.destroyed);
            // Every overlapping pair of live colliders on different objects counts as a trigger
            // here, with no isTrigger flag or Rigidbody needed as in Unity, and no collision
            // messages are ever sent.
            var live = colliders.Where(c => c.Live).Select(c => (c, b: c.bounds)).OrderBy(x => x.b.min.x).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length && live[j].b.min.x <= live[i].b.max.x; j++)
                    if (live[i].c.gameObject != live[j].c.gameObject && live[i].b.Intersects(live[j].b))
                        now.Add(live[i].c.GetInstanceID() < live[j].c.GetInstanceID() ? (live[i].c, live[j].c) : (live[j].c, live[i].c));
            var before = touching;
            touching = now;
            foreach (var p in now)
            {
                string message = before.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter";
                if (p.Item1.Live && p.Item2.Live) Send(p.Item1, p.Item2, message);
                if (p.Item1.Live && p.Item2.Live) Send(p.Item2, p.Item1, message);
            }
            foreach (var p in before)
                if (!now.Contains(p) && p.Item1.Live && p.Item2.Live)
                {
                    Send(p.Item1, p.Item2, "OnTriggerExit");
                    Send(p.Item2, p.Item1, "OnTriggerExit");
                }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            float best = maxDistance;
            bool any = false;
            foreach (Collider c in colliders.Where(c => c.Live))
            {
                if (!Hit(c, ray, out float d) || d > best) continue;
                best = d;
                any = true;
                hitInfo = new RaycastHit { collider = c };
            }
            return any;
        }

        // Slab test in the box's own space, so a turned or scaled box is hit exactly.
        static bool Hit(Collider c, Ray ray, out float distance)
        {
            distance = 0;
            Vector3 center = Vector3.zero, half;
            Vector3 o, d;
            if (c is BoxCollider box)
            {
                center = box.center; half = box.size * 0.5f;
                o = c.transform.InverseTransformPoint(ray.origin);
                d = c.transform.InverseTransformVector(ray.direction);
            }
            else
            {
                Bounds bb = c.bounds;
                half = bb.extents; o = ray.origin - bb.center; d = ray.direction;
            }
            // Because tmin starts at 0, a ray that starts inside a box hits it at distance 0 here,
            // whereas Unity ignores colliders that contain the ray's origin.
            float tmin = 0, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float lo = center[i] - half[i] - o[i], hi = center[i] + half[i] - o[i];
                if (Mathf.Abs(d[i]) < 1e-9f) { if (lo > 0 || hi < 0) return false; continue; }
                float t1 = lo / d[i], t2 = hi / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Mathf.Max(tmin, t1); tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            Vector3 local = o + d * tmin;
            distance = c is BoxCollider ? Vector3.Distance(ray.origin, c.transform.TransformPoint(local)) : tmin;
            return true;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        static Camera cached;
        static int cachedFrame = -1;
        public static Camera main
        {
            get
            {
                if (cachedFrame == Time.frameCount && cached != null && cached.isActiveAndEnabled && cached.CompareTag("MainCamera")) return cached;
                cached = Engine.Live().Where(g => g.CompareTag("MainCamera") && g.activeInHierarchy)
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
                cachedFrame = Time.frameCount;
                return cached;
            }
        }

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        float aspect => (float)pixelWidth / pixelHeight;

        // Camera-space direction through a screen point, with z = 1.
        Vector3 Through(Vector3 screen)
        {
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((screen.x / pixelWidth * 2 - 1) * t * aspect, (screen.y / pixelHeight * 2 - 1) * t, 1);
        }

        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(transform.position, transform.rotation * Through(position).normalized);
        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            transform.position + transform.rotation * (Through(position) * position.z);
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (Mathf.Abs(local.z) < 1e-6f) return new Vector3(0, 0, local.z);
            return new Vector3((local.x / (local.z * t * aspect) + 1) / 2 * pixelWidth, (local.y / (local.z * t) + 1) / 2 * pixelHeight, local.z);
        }
    }
}
