// Stand-in for NGUI's UIItemSlot (NGUI example inventory): a slot that shows the icon of the item
// it observes. A tap (NGUI's OnClick message) puts down the item held from an earlier tap and picks
// up what the slot gave back, or picks up the slot's item when nothing is held.
using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour
{
    public UISprite icon;

    private static InvGameItem s_Held;

    protected abstract InvGameItem observedItem { get; }

    /// <summary>Puts the item in the slot and returns the one it held (or the item, if refused).</summary>
    protected abstract InvGameItem Replace(InvGameItem item);

    private void OnClick()
    {
        if (s_Held != null)
        {
            s_Held = Replace(s_Held);
        }
        else if (observedItem != null)
        {
            s_Held = Replace(null);
        }
    }

    private void Update()
    {
        if (icon != null)
        {
            InvGameItem item = observedItem;
            icon.spriteName = item != null ? item.baseItem.iconName : "";
            icon.enabled = item != null;
        }
    }
}
