// Stand-in for NGUI's UIEventListener (NGUI UI plugin): forwards NGUI's OnClick message (a tap)
// on its object to the onClick delegate.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    [System.NonSerialized] public VoidDelegate onClick;

    /// <summary>The listener of the object, added if it has none.</summary>
    public static UIEventListener Get(GameObject go)
    {
        return go.AddMissingComponent<UIEventListener>();
    }

    private void OnClick()
    {
        if (enabled && onClick != null)
        {
            onClick(gameObject);
        }
    }
}
