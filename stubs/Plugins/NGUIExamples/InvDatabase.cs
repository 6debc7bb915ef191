// Stand-in for NGUI's example inventory (InvDatabase): a component holding item kinds; the
// databases are the ones present in the scene.
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
    public List<InvBaseItem> items = new List<InvBaseItem>();

    /// <summary>The databases of the scene.</summary>
    public static InvDatabase[] list
    {
        get { return FindObjectsOfType<InvDatabase>(); }
    }

    /// <summary>The item kind with this id in any database of the scene, or null.</summary>
    public static InvBaseItem FindByID(int id)
    {
        foreach (InvDatabase db in list)
        {
            foreach (InvBaseItem item in db.items)
            {
                if (item != null && item.id == id)
                {
                    return item;
                }
            }
        }
        return null;
    }
}
