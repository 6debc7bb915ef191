// Stand-in for NGUI's example inventory (InvEquipment): the items a character has on, one per
// equipment slot.
using System.Collections.Generic;
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
    private readonly Dictionary<InvBaseItem.Slot, InvGameItem> m_Items = new Dictionary<InvBaseItem.Slot, InvGameItem>();

    /// <summary>Puts the item on in its own slot; returns what was there, or the item if it fits no slot.</summary>
    public InvGameItem Equip(InvGameItem item)
    {
        if (item == null || item.baseItem == null)
        {
            return item;
        }
        return Replace(item.baseItem.slot, item);
    }

    /// <summary>
    /// Puts the item (or nothing, for null) in the slot and returns what was there. An item of
    /// another slot is refused and returned.
    /// </summary>
    public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
    {
        if (slot == InvBaseItem.Slot.None || (item != null && (item.baseItem == null || item.baseItem.slot != slot)))
        {
            return item;
        }
        InvGameItem previous = GetItem(slot);
        if (item != null)
        {
            m_Items[slot] = item;
        }
        else
        {
            m_Items.Remove(slot);
        }
        return previous;
    }

    public InvGameItem GetItem(InvBaseItem.Slot slot)
    {
        InvGameItem item;
        m_Items.TryGetValue(slot, out item);
        return item;
    }
}
