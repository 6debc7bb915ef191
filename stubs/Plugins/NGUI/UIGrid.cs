// Stand-in for NGUI's UIGrid (NGUI UI plugin): lays its active children out in a row of cells, in
// child order, when it starts, when Reposition is called, and on the Update after repositionNow is set.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    private const float kCellWidth = 200f;

    public bool repositionNow;

    private void Start()
    {
        Reposition();
    }

    private void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    /// <summary>The active children side by side, one cell apart, in child order.</summary>
    public void Reposition()
    {
        int index = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                child.localPosition = new Vector3(kCellWidth * index++, 0f, child.localPosition.z);
            }
        }
    }
}
