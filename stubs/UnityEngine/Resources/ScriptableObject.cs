// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data asset; `.asset` files are these.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
