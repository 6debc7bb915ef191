// Stand-in for NGUI's example inventory (InvBaseItem): an item kind of an item database.
using System;

[Serializable]
public class InvBaseItem
{
    /// <summary>Where an item can be equipped.</summary>
    public enum Slot
    {
        None,
        Weapon,
        Shield,
        Body,
        Shoulders,
        Bracers,
        Boots,
        Trinket,
    }

    public int id;
    public string name;
    public Slot slot;
    public int minItemLevel = 1;
    public int maxItemLevel = 50;
    public string iconName;
}
