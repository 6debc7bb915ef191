/// <summary>
/// Config table of TankCombData rows with no lookup of its own.
/// </summary>
public class TankCombTable : BaseConfigDataTable<TankCombData>
{
    public override void Init(int length, object dataList)
    {
        base.Init(length, dataList);
    }
}
