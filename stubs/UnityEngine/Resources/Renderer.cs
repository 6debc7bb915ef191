// Stand-in for UnityEngine.Renderer and MeshRenderer (Unity engine): hold their material; draw nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_Material;

        public Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
