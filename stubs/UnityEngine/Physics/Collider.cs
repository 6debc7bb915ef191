// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider and CapsuleCollider (Unity engine):
// shapes on GameObjects for Physics.Raycast and trigger overlaps (see Physics.cs). Sizes are local,
// scaled by the transform's lossyScale as in Unity.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The Rigidbody on this object or its nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal abstract Shape GetShape();

        protected static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Shape GetShape()
        {
            return Shape.Box(transform.TransformPoint(center), transform.rotation, Vector3.Scale(Abs(size), Abs(transform.lossyScale)) * 0.5f);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Shape GetShape()
        {
            Vector3 s = Abs(transform.lossyScale);
            Vector3 c = transform.TransformPoint(center);
            return Shape.Capsule(c, c, Mathf.Abs(radius) * Mathf.Max(s.x, Mathf.Max(s.y, s.z)));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>The axis the capsule lies along: 0 x, 1 y, 2 z.</summary>
        public int direction = 1;

        internal override Shape GetShape()
        {
            Vector3 s = Abs(transform.lossyScale);
            float along = s[direction], across = Mathf.Max(s[(direction + 1) % 3], s[(direction + 2) % 3]);
            float r = Mathf.Abs(radius) * across;
            float half = Mathf.Max(Mathf.Abs(height) * along * 0.5f - r, 0f);
            var axis = Vector3.zero;
            axis[direction] = 1f;
            Vector3 c = transform.TransformPoint(center), d = transform.rotation * axis * half;
            return Shape.Capsule(c - d, c + d, r);
        }
    }
}
