using UnityEngine;

/// <summary>
/// Script that can be used to equip a random item from the database.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	/// <summary>
	/// Equipment that will receive the item.
	/// </summary>

	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;
		// Only the first database is drawn from.
		var list = InvDatabase.list[0].items;
		if (list.Count == 0) return;

		// Setup the highest quality possible
		int end = 12;

		// Random item
		int index = Random.Range(0, list.Count);
		InvBaseItem baseItem = list[index];

		// Create the item
		InvGameItem item = new InvGameItem(index, baseItem);
		item.quality = (InvGameItem.Quality)Random.Range(0, end);
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		// Equip it on this object
		equipment.Equip(item);
	}
}
