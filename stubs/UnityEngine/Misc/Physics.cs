// Stand-in for the Unity engine: physics types. Nothing is simulated: raycasts hit collider bounds, OverlapPoint finds 2D boxes, other casts and overlaps find nothing, no contact messages are sent.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(origin, direction, out RaycastHit hitInfo, float.PositiveInfinity, ~4); }
        /// <summary>
        /// -1 includes the Ignore Raycast layer, as the next overload's does; Unity's default for
        /// both excludes it, like the ~4 above.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, -1); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(origin, direction, out hitInfo, maxDistance, -1); }

        // Casts against the bounds of the enabled colliders of active objects on the mask's layers (no shapes finer
        // than their box); a ray that starts inside a collider does not hit it, as in the engine.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (Component c in World.components)
            {
                if (!(c is Collider col) || !col.enabled || c.m_Destroyed || !c.gameObject.m_Live || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                Bounds b = col.bounds;
                float enter = 0f, exit = float.PositiveInfinity;
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    float o = origin[i], d = dir[i], lo = b.min[i], hi = b.max[i];
                    if (Mathf.Abs(d) < 1e-8f)
                    {
                        if (o < lo || o > hi) { enter = float.PositiveInfinity; }
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                    exit = Mathf.Min(exit, Mathf.Max(t1, t2));
                }
                if (enter <= exit && enter > 0f && enter <= best)
                {
                    best = enter;
                    // The normal points back along the ray, not off the box face as Unity's does.
                    hitInfo = new RaycastHit { collider = col, point = origin + dir * enter, normal = -dir };
                }
            }
            return hitInfo.collider != null;
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            // Always finds nothing; Unity returns every collider the sphere sweeps through.
            return new RaycastHit[0];
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) { }
    }

    public static class Physics2D
    {
        // Finds the first enabled box collider of an active object whose box (in its object's x/y plane) holds the point.
        public static Collider2D OverlapPoint(Vector2 point)
        {
            // No layer mask is applied, so boxes on the Ignore Raycast layer are found; Unity's
            // default query skips them.
            foreach (Component c in World.components)
            {
                if (c is BoxCollider2D box && box.enabled && !c.m_Destroyed && c.gameObject.m_Live && c.gameObject.activeInHierarchy)
                {
                    Vector3 local = c.transform.InverseTransformPoint(point);
                    if (Mathf.Abs(local.x - box.offset.x) <= box.size.x * 0.5f && Mathf.Abs(local.y - box.offset.y) <= box.size.y * 0.5f)
                    {
                        return box;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Always 0 with results untouched; Unity fills them.
        /// </summary>
        public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results, int layerMask = -5) { return 0; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public int triangleIndex { get; set; }
    }

    public struct WheelHit
    {
    }

    public class Collision
    {
        public Collider collider { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // The world-space box around the shape (a point at the object for shapes kept without size).
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 e = Vector3.Scale(size, transform.lossyScale) * 0.5f;
                Quaternion r = transform.rotation;
                Vector3 ax = r * new Vector3(e.x, 0f, 0f), ay = r * new Vector3(0f, e.y, 0f), az = r * new Vector3(0f, 0f, e.z);
                Vector3 extents = new Vector3(
                    Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                    Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                    Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(transform.TransformPoint(center), extents * 2f);
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
            }
        }
    }

    /// <summary>
    /// Bounds are a zero-size box at the object; Unity bounds the mesh.
    /// </summary>
    public class MeshCollider : Collider
    {
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;

        /// <summary>
        /// Never grounded and never a ground hit; Unity reports the wheel's contact.
        /// </summary>
        public bool isGrounded { get { return false; } }

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = default(WheelHit);
            return false;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public Vector3 centerOfMass;
        public Vector3 inertiaTensor = Vector3.one;
        public Quaternion inertiaTensorRotation = Quaternion.identity;

        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        /// <summary>
        /// Does nothing, and velocity is never applied; Unity moves the body.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 position { get { return transform.position; } set { transform.position = value; } }
    }
}
