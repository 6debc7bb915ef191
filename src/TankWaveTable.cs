/// <summary>
/// Config table of TankWaveData rows; Init only passes through to the base.
/// </summary>
public class TankWaveTable : BaseConfigDataTable<TankWaveData>
{
    public override void Init(int length, object dataList)
    {
        base.Init(length, dataList);
    }
}
