// Stand-in for NGUITools (NGUI UI plugin): the helper functions the project calls.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Returns the component of type T on the object, adding one if it has none.</summary>
    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        return comp;
    }

    /// <summary>Detaches and destroys every child, so they leave the hierarchy at once.</summary>
    public static void DestroyChildren(Transform t)
    {
        for (int i = t.childCount - 1; i >= 0; i--)
        {
            Transform child = t.GetChild(i);
            child.SetParent(null);
            Object.Destroy(child.gameObject);
        }
    }

    /// <summary>A random integer between min and max, both included.</summary>
    public static int RandomRange(int min, int max)
    {
        if (min >= max)
        {
            return min;
        }
        return Random.Range(min, max + 1);
    }
}
