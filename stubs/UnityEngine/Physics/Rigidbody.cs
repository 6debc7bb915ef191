// Stand-in for UnityEngine.Rigidbody (Unity engine), plain: torques turn the body (inertia taken as
// its mass, angular drag, Unity's default angular speed cap); there is no gravity or contact solving.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float angularDrag = 0.05f;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;

        private Vector3 m_Torque;

        /// <summary>Adds a torque given in the body's local axes, applied at the next physics step.</summary>
        public void AddRelativeTorque(Vector3 torque)
        {
            m_Torque += transform.rotation * torque;
        }

        internal void Integrate(float dt)
        {
            angularVelocity += m_Torque / Mathf.Max(mass, 1E-07f) * dt;
            m_Torque = Vector3.zero;
            angularVelocity *= Mathf.Clamp01(1f - dt * angularDrag);
            if (angularVelocity.magnitude > maxAngularVelocity)
            {
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            }
            float speed = angularVelocity.magnitude;
            if (speed > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            }
        }
    }
}
