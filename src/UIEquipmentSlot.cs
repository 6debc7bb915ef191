using UnityEngine;

/// <summary>
/// Inventory slot linked to an Equipment rather than an Inventory. Stores the ID of the item in idOnDrag we've last clicked on.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	/// <summary>
	/// Equipment component this slot will modify when dragging items to and from it.
	/// </summary>

	public InvEquipment equipment;

	/// <summary>
	/// Which equipment slot will be modified.
	/// </summary>

	public InvBaseItem.Slot slot;

	/// <summary>
	/// Observed item comes from the inventory component.
	/// </summary>

	override protected InvGameItem observedItem
	{
		get
		{
			// With no equipment assigned the slot always reads as empty.
			if (equipment != null) return equipment.GetItem(slot);
			return null;
		}
	}

	/// <summary>
	/// Replace the item in the slot with a new one.
	/// </summary>

	override protected InvGameItem Replace (InvGameItem item)
	{
		// Without equipment nothing is stored, and the incoming item is handed straight back to
		// the caller.
		if (equipment != null) return equipment.Replace(slot, item);
		return item;
	}
}
