// Stand-in for the Unity engine: physics types. Nothing is simulated: casts and overlaps find nothing, no contact messages are sent.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, -1); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(origin, direction, out hitInfo, maxDistance, -1); }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            return new RaycastHit[0];
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) { }
    }

    public static class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 point) { return null; }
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

    public class MeshCollider : Collider
    {
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;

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

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 position { get { return transform.position; } set { transform.position = value; } }
    }
}
