// Part of the stand-in for Unity's physics engine: world-space collider shapes and their tests.
// A shape is an oriented box, or a segment swept by a radius (a sphere when both ends meet, else a capsule).
namespace UnityEngine
{
    internal struct Shape
    {
        public bool isBox;
        public Vector3 center;
        public Vector3[] axes;
        public Vector3 half;
        public Vector3 a;
        public Vector3 b;
        public float radius;

        public static Shape Box(Vector3 center, Quaternion rotation, Vector3 half)
        {
            return new Shape
            {
                isBox = true, center = center, half = half,
                axes = new[] { rotation * Vector3.right, rotation * Vector3.up, rotation * Vector3.forward }
            };
        }

        public static Shape Capsule(Vector3 a, Vector3 b, float radius)
        {
            return new Shape { a = a, b = b, radius = radius, center = (a + b) * 0.5f };
        }

        public Bounds bounds
        {
            get
            {
                if (!isBox)
                {
                    var r = new Vector3(radius, radius, radius);
                    Vector3 lo = Vector3.Min(a, b) - r, hi = Vector3.Max(a, b) + r;
                    return new Bounds((lo + hi) * 0.5f, hi - lo);
                }
                var e = Vector3.zero;
                for (int i = 0; i < 3; i++)
                {
                    e += new Vector3(Mathf.Abs(axes[i].x), Mathf.Abs(axes[i].y), Mathf.Abs(axes[i].z)) * half[i];
                }
                return new Bounds(center, e * 2f);
            }
        }

        /// <summary>Distance from p to the shape's core (the box, or the segment).</summary>
        private float CoreDistance(Vector3 p)
        {
            if (isBox)
            {
                Vector3 d = p - center, o = Vector3.zero;
                for (int i = 0; i < 3; i++)
                {
                    float s = Vector3.Dot(d, axes[i]);
                    o[i] = s - Mathf.Clamp(s, -half[i], half[i]);
                }
                return o.magnitude;
            }
            return (p - ClosestOnSegment(p)).magnitude;
        }

        private Vector3 ClosestOnSegment(Vector3 p)
        {
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            return len2 < 1E-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        /// <summary>Smallest value of a convex function on [lo, hi], by ternary search.</summary>
        private static float Minimize(System.Func<float, float> f, float lo, float hi, out float at)
        {
            for (int i = 0; i < 80; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (f(m1) < f(m2)) hi = m2; else lo = m1;
            }
            at = (lo + hi) * 0.5f;
            return f(at);
        }

        public static bool Overlap(Shape s, Shape t)
        {
            if (s.isBox && t.isBox)
            {
                return BoxesOverlap(s, t);
            }
            if (s.isBox)
            {
                Shape tmp = s; s = t; t = tmp;
            }
            // s is a swept segment: the distance from its segment to t's core is convex along the segment.
            Shape core = t;
            float d = Minimize(u => core.CoreDistance(s.a + (s.b - s.a) * u), 0f, 1f, out _);
            return d <= s.radius + (t.isBox ? 0f : t.radius);
        }

        private static bool BoxesOverlap(Shape s, Shape t)
        {
            var axes = new System.Collections.Generic.List<Vector3>(s.axes);
            axes.AddRange(t.axes);
            foreach (Vector3 u in s.axes)
            {
                foreach (Vector3 v in t.axes)
                {
                    Vector3 c = Vector3.Cross(u, v);
                    if (c.sqrMagnitude > 1E-8f) axes.Add(c.normalized);
                }
            }
            foreach (Vector3 n in axes)
            {
                float rs = 0f, rt = 0f;
                for (int i = 0; i < 3; i++)
                {
                    rs += Mathf.Abs(Vector3.Dot(s.axes[i], n)) * s.half[i];
                    rt += Mathf.Abs(Vector3.Dot(t.axes[i], n)) * t.half[i];
                }
                if (Mathf.Abs(Vector3.Dot(t.center - s.center, n)) > rs + rt) return false;
            }
            return true;
        }

        /// <summary>First entry of the ray into the shape within maxDistance; a ray starting inside misses.</summary>
        public bool Raycast(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            if (isBox)
            {
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                int face = 0;
                Vector3 d = ray.origin - center;
                for (int i = 0; i < 3; i++)
                {
                    float o = Vector3.Dot(d, axes[i]), v = Vector3.Dot(ray.direction, axes[i]);
                    if (Mathf.Abs(v) < 1E-9f)
                    {
                        if (Mathf.Abs(o) > half[i]) return false;
                        continue;
                    }
                    float t1 = (-half[i] - o) / v, t2 = (half[i] - o) / v;
                    if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                    if (t1 > tmin) { tmin = t1; face = v > 0f ? -(i + 1) : i + 1; }
                    if (t2 < tmax) tmax = t2;
                }
                if (tmin > tmax || tmin < 0f || tmin > maxDistance) return false;
                distance = tmin;
                normal = axes[System.Math.Abs(face) - 1] * System.Math.Sign(face);
                return true;
            }
            Shape self = this;
            System.Func<float, float> f = u => self.CoreDistance(ray.GetPoint(u)) - self.radius;
            if (f(0f) <= 0f) return false;
            float reach = Mathf.Min(maxDistance, (ray.origin - center).magnitude + (b - a).magnitude + radius);
            if (Minimize(f, 0f, reach, out float lo) > 0f) return false;
            float hi = lo;
            lo = 0f;
            for (int i = 0; i < 60; i++)
            {
                float m = (lo + hi) * 0.5f;
                if (f(m) > 0f) lo = m; else hi = m;
            }
            distance = hi;
            Vector3 p = ray.GetPoint(hi);
            normal = (p - ClosestOnSegment(p)).normalized;
            return true;
        }
    }
}
