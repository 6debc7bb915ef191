/// <summary>
/// Config table of TankPlayerRankData rows; Init only passes through to the base.
/// </summary>
public class TankPlayerRankTable : BaseConfigDataTable<TankPlayerRankData>
{
    public override void Init(int length, object dataList)
    {
        base.Init(length, dataList);
    }
}
