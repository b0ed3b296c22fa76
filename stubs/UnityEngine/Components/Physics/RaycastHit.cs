// Stand-in for UnityEngine's RaycastHit, Collision and ContactPoint (engine not available): plain results of the physics stand-in.
namespace UnityEngine
{
    /// <summary>Where a ray hit a collider.</summary>
    public struct RaycastHit
    {
        private Collider m_Collider;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            m_Collider = collider;
            this.point = point;
            this.normal = normal;
            this.distance = distance;
        }

        public Collider collider { get { return m_Collider; } }

        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        /// <summary>
        /// Gives the hit collider's own transform, unlike Unity, which gives the attached
        /// Rigidbody's transform when there is one.
        /// </summary>
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    /// <summary>One point of contact between two colliders.</summary>
    public struct ContactPoint
    {
        internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider, float separation)
        {
            this.point = point;
            this.normal = normal;
            this.thisCollider = thisCollider;
            this.otherCollider = otherCollider;
            this.separation = separation;
        }

        public Vector3 point { get; }

        public Vector3 normal { get; }

        public Collider thisCollider { get; }

        public Collider otherCollider { get; }

        public float separation { get; }
    }

    /// <summary>A contact as seen by one side: describes the other collider.</summary>
    public class Collision
    {
        internal Collision(Collider other, ContactPoint[] contacts, Vector3 relativeVelocity)
        {
            collider = other;
            this.contacts = contacts;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider collider { get; }

        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }

        public Transform transform { get { return collider != null ? collider.transform : null; } }

        /// <summary>
        /// Returns the same stored array each time, unlike Unity, which builds a new array on each
        /// read.
        /// </summary>
        public ContactPoint[] contacts { get; }

        public Vector3 relativeVelocity { get; }
    }
}
