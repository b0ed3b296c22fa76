// Stand-in for UnityEngine's Rigidbody (engine not available): velocity and gravity integrated by Physics.EngineFixedStep.
using System;

namespace UnityEngine
{
    /// <summary>Axes a rigidbody may not move or turn along.</summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    /// <summary>How a force is applied.</summary>
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    /// <summary>Collision detection of a rigidbody (the stand-in treats them all alike).</summary>
    public enum CollisionDetectionMode
    {
        Discrete = 0,
        Continuous = 1,
        ContinuousDynamic = 2,
        ContinuousSpeculative = 3
    }

    /// <summary>A body moved by the physics stand-in: gravity and forces change its velocity, which moves it.</summary>
    public class Rigidbody : Component
    {
        private Vector3 m_PendingForce;
        private Vector3 m_PendingImpulse;

        public Vector3 velocity { get; set; }

        public bool useGravity { get; set; } = true;

        public bool isKinematic { get; set; }

        public float mass { get; set; } = 1f;

        public float drag { get; set; }

        public float angularDrag { get; set; } = 0.05f;

        public RigidbodyConstraints constraints { get; set; }

        public CollisionDetectionMode collisionDetectionMode { get; set; }

        public bool detectCollisions { get; set; } = true;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    m_PendingForce += force / SafeMass;
                    break;
                case ForceMode.Acceleration:
                    m_PendingForce += force;
                    break;
                case ForceMode.Impulse:
                    m_PendingImpulse += force / SafeMass;
                    break;
                default:
                    m_PendingImpulse += force;
                    break;
            }
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddForce(new Vector3(x, y, z), mode);
        }

        private float SafeMass { get { return mass > 0f ? mass : 1f; } }

        /// <summary>Velocity after gravity, the forces added since the last step and drag.</summary>
        internal Vector3 StepVelocity(float dt)
        {
            Vector3 v = velocity + m_PendingForce * dt + m_PendingImpulse;
            m_PendingForce = Vector3.zero;
            m_PendingImpulse = Vector3.zero;
            if (useGravity)
            {
                v += Physics.gravity * dt;
            }
            if (drag > 0f)
            {
                v *= 1f / (1f + drag * dt);
            }
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            return v;
        }

        internal void ClearPending()
        {
            m_PendingForce = Vector3.zero;
            m_PendingImpulse = Vector3.zero;
        }
    }
}
