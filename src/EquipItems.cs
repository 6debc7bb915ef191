using UnityEngine;

/// <summary>
/// Example script showing how items can be equipped to an inventory without the use of an item database.
/// In this example, several items are spread out to several slots, and then the script is removed.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	/// <summary>
	/// List of items to equip.
	/// </summary>

	public int[] itemIDs;

	void Start ()
	{
		// Items whose IDs are not found in the database are skipped without error.
		if (itemIDs != null && itemIDs.Length > 0)
		{
            InvEquipment eq = GetComponent<InvEquipment>();
            if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			// Setup the highest quality possible
			int end = 12;

			// Loop through all entered items
			for (int i = 0, count = itemIDs.Length; i < count; ++i)
			{
				int itemID = itemIDs[i];
                InvBaseItem baseItem = InvDatabase.FindByID(itemID);

				if (baseItem != null)
				{					
					InvGameItem item = new InvGameItem(itemID, baseItem);
					// The integer Random.Range excludes its upper bound, so quality falls in
					// 0..11.
					item.quality = (InvGameItem.Quality)Random.Range(0, end);
					item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					eq.Equip(item);
				}
			}
		}

		// Use is not longer necessary
		Destroy(this);
	}
}
