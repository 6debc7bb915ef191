// Stand-in for UnityEngine.LayerMask (Unity engine): layer numbers and bit masks of layers by name; names
// come from the TagManager.
namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>The layer's number, or -1 when no layer has that name.</summary>
        public static int NameToLayer(string layerName) { return TagManager.NameToLayer(layerName); }

        /// <summary>The mask with the bit of each named layer set; unknown names add nothing.</summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
