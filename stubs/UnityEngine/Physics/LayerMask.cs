// Stand-in for UnityEngine.LayerMask (Unity engine): a bit mask of layers; names come from the TagManager.
namespace UnityEngine
{
    public struct LayerMask
    {
        private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        /// <summary>The layer's number, or -1 when no layer has that name.</summary>
        public static int NameToLayer(string layerName) { return TagManager.NameToLayer(layerName); }

        public static string LayerToName(int layer) { return TagManager.LayerToName(layer); }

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
