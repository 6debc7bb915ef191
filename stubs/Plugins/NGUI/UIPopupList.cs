// Stand-in for NGUI's UIPopupList (NGUI UI plugin): a drop-down list of items; choosing an item
// (the player's `select` command) sets value, and onChange runs when value changes.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    [System.NonSerialized] public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] private string mSelectedItem;

    /// <summary>The selected item.</summary>
    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value)
            {
                return;
            }
            mSelectedItem = value;
            EventDelegate.Execute(onChange);
        }
    }

    public void AddItem(string text)
    {
        items.Add(text);
    }
}
