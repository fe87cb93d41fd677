// Stand-in for Unity's UnityEngine.Physics, RaycastHit and colliders (Collider, SphereCollider, BoxCollider,
// CapsuleCollider, MeshCollider; the engine is not on this machine): no simulation runs. OverlapSphere tests
// the sphere against every enabled collider on an active object in the layer mask, in world space, and Raycast
// finds the nearest collider that the ray meets; a sphere is exact, the other kinds are taken as their box in
// their own space (a capsule's box, a mesh collider's mesh bounds).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal float m_Distance;

        public Collider collider => m_Collider;
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
        public Vector3 point { get => m_Point; set => m_Point = value; }
        public float distance { get => m_Distance; set => m_Distance = value; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Collider[] OverlapSphere(Vector3 position, float radius)
            => OverlapSphere(position, radius, AllLayers);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var found = new List<Collider>();
            foreach (Collider collider in Candidates(layerMask))
                if (collider.DistanceTo(position) <= radius) found.Add(collider);
            return found.ToArray();
        }

        static IEnumerable<Collider> Candidates(int layerMask)
        {
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.enabled || !collider.gameObject.activeInHierarchy) continue;
                if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                yield return collider;
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
            => Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
            => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            foreach (Collider collider in Candidates(layerMask))
            {
                if (!collider.Raycast(ray, out float distance) || distance > maxDistance) continue;
                if (hit && distance >= hitInfo.m_Distance) continue;
                hit = true;
                hitInfo = new RaycastHit { m_Collider = collider, m_Distance = distance, m_Point = ray.GetPoint(distance) };
            }
            return hit;
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        // The distance in world space from the point to the collider's volume (0 inside).
        internal virtual float DistanceTo(Vector3 point) => float.PositiveInfinity;

        // Distance to a box given in the collider's local space.
        internal float DistanceToLocalBox(Vector3 point, Vector3 center, Vector3 size)
        {
            Vector3 local = transform.InverseTransformPoint(point);
            Vector3 half = size * 0.5f;
            Vector3 min = center - half, max = center + half;
            var closest = new Vector3(Mathf.Clamp(local.x, min.x, max.x), Mathf.Clamp(local.y, min.y, max.y), Mathf.Clamp(local.z, min.z, max.z));
            return Vector3.Distance(transform.TransformPoint(closest), point);
        }

        internal static float MaxAbs(float a, float b) => Mathf.Max(Mathf.Abs(a), Mathf.Abs(b));

        // The collider's box in its own space, for the ray test.
        internal virtual Bounds LocalBox => new Bounds();

        // Where the ray (direction of length 1) enters the collider, in world units along it.
        internal virtual bool Raycast(Ray ray, out float distance)
        {
            Vector3 origin = transform.InverseTransformPoint(ray.origin);
            Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
            return LocalBox.IntersectRay(origin, direction, out distance);
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }

        float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return m_Radius * MaxAbs(MaxAbs(s.x, s.y), s.z);
            }
        }

        internal override float DistanceTo(Vector3 point)
            => Mathf.Max(0f, Vector3.Distance(transform.TransformPoint(m_Center), point) - WorldRadius);

        internal override bool Raycast(Ray ray, out float distance)
        {
            Vector3 toCenter = transform.TransformPoint(m_Center) - ray.origin;
            float r = WorldRadius, along = Vector3.Dot(toCenter, ray.direction);
            float d2 = toCenter.sqrMagnitude - along * along;
            distance = 0f;
            if (d2 > r * r) return false;
            float half = Mathf.Sqrt(r * r - d2);
            if (along + half < 0f) return false;
            // A ray that starts inside the sphere hits it at distance 0, whereas Unity's
            // Physics.Raycast does not report a collider that the ray starts inside.
            distance = Mathf.Max(0f, along - half);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }

        internal override float DistanceTo(Vector3 point) => DistanceToLocalBox(point, m_Center, m_Size);
        internal override Bounds LocalBox => new Bounds(m_Center, m_Size);
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;
        [SerializeField] float m_Height = 2f;
        [SerializeField] int m_Direction = 1;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }
        public float height { get => m_Height; set => m_Height = value; }
        public int direction { get => m_Direction; set => m_Direction = value; }

        internal override float DistanceTo(Vector3 point)
        {
            Vector3 s = transform.lossyScale;
            float axisScale = Mathf.Abs(s[m_Direction]);
            float radiusScale = m_Direction == 0 ? MaxAbs(s.y, s.z) : m_Direction == 1 ? MaxAbs(s.x, s.z) : MaxAbs(s.x, s.y);
            float r = m_Radius * radiusScale;
            float halfSegment = Mathf.Max(0f, m_Height * axisScale * 0.5f - r);
            var axisLocal = Vector3.zero;
            axisLocal[m_Direction] = 1f;
            Vector3 axis = transform.rotation * axisLocal;
            Vector3 c = transform.TransformPoint(m_Center);
            float t = Mathf.Clamp(Vector3.Dot(point - c, axis), -halfSegment, halfSegment);
            return Mathf.Max(0f, Vector3.Distance(c + axis * t, point) - r);
        }

        /// <summary>
        /// The ray test uses this box, so a ray passing a rounded end near a corner of the box hits
        /// here, though it would miss the capsule in Unity.
        /// </summary>
        internal override Bounds LocalBox
        {
            get
            {
                var size = new Vector3(2f * m_Radius, 2f * m_Radius, 2f * m_Radius);
                size[m_Direction] = Mathf.Max(m_Height, 2f * m_Radius);
                return new Bounds(m_Center, size);
            }
        }
    }

    public class MeshCollider : Collider
    {
        [SerializeField] Mesh m_SharedMesh;
        bool m_MeshSet;

        // As Unity's, a mesh collider added beside a MeshFilter takes that filter's mesh.
        public Mesh sharedMesh
        {
            get
            {
                if (!m_MeshSet && m_SharedMesh == null)
                {
                    MeshFilter filter = GetComponent<MeshFilter>();
                    if (filter != null) m_SharedMesh = filter.sharedMesh;
                }
                return m_SharedMesh;
            }
            set
            {
                m_SharedMesh = value;
                m_MeshSet = true;
            }
        }

        /// <summary>
        /// Overlap tests use the mesh's bounds rather than its triangles, so points near the
        /// surface but outside it count as touching, unlike Unity's mesh colliders.
        /// </summary>
        internal override float DistanceTo(Vector3 point)
        {
            Mesh mesh = sharedMesh;
            if (mesh == null) return float.PositiveInfinity;
            Bounds b = mesh.bounds;
            return DistanceToLocalBox(point, b.center, b.size);
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            distance = 0f;
            return sharedMesh != null && base.Raycast(ray, out distance);
        }

        /// <summary>
        /// Rays likewise hit the mesh's bounding box rather than its triangles, as they would in
        /// Unity.
        /// </summary>
        internal override Bounds LocalBox => sharedMesh.bounds;
    }
}
