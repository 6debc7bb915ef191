// Stand-in for NGUI's example inventory (InvGameItem): one item in play, of a kind from an item
// database, with a quality and a level.
public class InvGameItem
{
    public enum Quality
    {
        Broken,
        Cursed,
        Damaged,
        Worn,
        Sturdy,
        Polished,
        Improved,
        Crafted,
        Superior,
        Enchanted,
        Epic,
        Legendary,
    }

    public Quality quality = Quality.Sturdy;
    public int itemLevel = 1;

    /// <summary>An item of the kind bi; the id is not kept, as every caller gives the kind.</summary>
    public InvGameItem(int id, InvBaseItem bi)
    {
        baseItem = bi;
    }

    public InvBaseItem baseItem { get; }
}
