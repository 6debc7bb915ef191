// Stand-in for UnityEngine.Physics (Unity engine): raycasts against colliders with layer masks, the
// layer collision matrix, and a plain step after each FixedUpdate: Rigidbody torque is integrated,
// then each trigger collider that starts to overlap another collider sends OnTriggerEnter to both objects.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        private static readonly bool[,] s_Ignore = new bool[32, 32];
        private static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

#pragma warning disable CA2255 // the hook must be in place before any frame runs
        [ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.AfterFixedUpdate += Step;
        }
#pragma warning restore CA2255

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            s_Ignore[layer1, layer2] = ignore;
            s_Ignore[layer2, layer1] = ignore;
        }

        /// <summary>Nearest hit along the ray among enabled colliders of active objects on the mask's layers.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (Collider c in ActiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                if (c.GetShape().Raycast(ray, maxDistance, out float d, out Vector3 n) && (!found || d < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = c };
                }
            }
            return found;
        }

        private static List<Collider> ActiveColliders()
        {
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && c.gameObject.activeInHierarchy)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        private static void Step()
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.Integrate(Time.deltaTime);
            }
            List<Collider> all = ActiveColliders();
            var shapes = new Shape[all.Count];
            var boxes = new Bounds[all.Count];
            for (int i = 0; i < all.Count; i++)
            {
                shapes[i] = all[i].GetShape();
                boxes[i] = shapes[i].bounds;
            }
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Unlike Unity, a trigger pair counts here even when neither collider has a
                    // Rigidbody.
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject
                        || s_Ignore[a.gameObject.layer, b.gameObject.layer] || !boxes[i].Intersects(boxes[j])
                        || !Shape.Overlap(shapes[i], shapes[j]))
                    {
                        continue;
                    }
                    Rigidbody ra = a.attachedRigidbody;
                    if (ra != null && ra == b.attachedRigidbody)
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (!s_Touching.Contains((a, b)) && !s_Touching.Contains((b, a)))
                    {
                        entered.Add((a, b));
                    }
                }
            }
            // Only entering is reported: pairs that stay or stop overlapping send no OnTriggerStay
            // or OnTriggerExit, and non-trigger pairs send no collision messages, unlike Unity.
            s_Touching = now;
            foreach ((Collider a, Collider b) in entered)
            {
                if (a != null && b != null)
                {
                    // Sent to the collider's own object only, while Unity also sends it to the
                    // object of the attached Rigidbody.
                    a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                }
                if (a != null && b != null)
                {
                    b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
