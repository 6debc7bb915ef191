// Stand-in for UnityEngine.UI.GridLayoutGroup (Unity UI): holds the grid's cell size and spacing.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : EventSystems.UIBehaviour
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;
    }
}
