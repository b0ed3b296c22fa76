// Stand-in for UnityEngine's Collider and BoxCollider (engine not available): axis-aligned world boxes for the physics stand-in.
namespace UnityEngine
{
    /// <summary>Base of the colliders: enabled and trigger flags, a material and a world axis-aligned box.</summary>
    public class Collider : Component
    {
        private PhysicMaterial m_InstanceMaterial;

        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        public PhysicMaterial sharedMaterial { get; set; }

        /// <summary>The collider's own material: the shared one is copied on first read.</summary>
        public PhysicMaterial material
        {
            get
            {
                if (m_InstanceMaterial == null)
                {
                    m_InstanceMaterial = sharedMaterial != null ? new PhysicMaterial(sharedMaterial) : new PhysicMaterial();
                    sharedMaterial = m_InstanceMaterial;
                }
                return m_InstanceMaterial;
            }
            set
            {
                m_InstanceMaterial = value;
                sharedMaterial = value;
            }
        }

        /// <summary>The nearest Rigidbody on this object or a parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                Transform t = transform;
                while (t != null)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                    t = t.parent;
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 min, max;
                GetWorldBox(out min, out max);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        /// <summary>World axis-aligned box of the collider; a plain collider is a point at its position.</summary>
        internal virtual void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            min = transform.position;
            max = min;
        }

        /// <summary>World box of a local box (center, size) under the collider's transform.</summary>
        internal void LocalBoxToWorld(Vector3 center, Vector3 size, out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 c = t.TransformPoint(center);
            Vector3 s = Vector3.Scale(size, t.lossyScale) * 0.5f;
            Vector3 half = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            Quaternion r = t.rotation;
            if (r != Quaternion.identity)
            {
                Vector3 ax = r * new Vector3(half.x, 0f, 0f);
                Vector3 ay = r * new Vector3(0f, half.y, 0f);
                Vector3 az = r * new Vector3(0f, 0f, half.z);
                half = new Vector3(
                    Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                    Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                    Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            }
            min = c - half;
            max = c + half;
        }
    }

    /// <summary>A box collider: local center and size.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            LocalBoxToWorld(center, size, out min, out max);
        }
    }
}
