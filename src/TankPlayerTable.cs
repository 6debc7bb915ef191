/// <summary>
/// Config table of TankPlayerData rows; Init only passes through to the base.
/// </summary>
public class TankPlayerTable : BaseConfigDataTable<TankPlayerData>
{
    public override void Init(int length, object dataList)
    {
        base.Init(length, dataList);
    }
}
