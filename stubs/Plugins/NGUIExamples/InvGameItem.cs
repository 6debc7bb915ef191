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

    private readonly int m_Id;
    private InvBaseItem m_BaseItem;

    /// <summary>An item of the given kind; without one the kind is looked up by id.</summary>
    public InvGameItem(int id, InvBaseItem bi)
    {
        m_Id = id;
        m_BaseItem = bi;
    }

    public InvBaseItem baseItem
    {
        get
        {
            if (m_BaseItem == null)
            {
                m_BaseItem = InvDatabase.FindByID(m_Id);
            }
            return m_BaseItem;
        }
    }
}
