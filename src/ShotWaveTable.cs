/// <summary>
/// Config table of ShotWaveData rows; Init only passes through to the base.
/// </summary>
public class ShotWaveTable : BaseConfigDataTable<ShotWaveData>
{
    public override void Init(int length, object dataList)
    {
        base.Init(length, dataList);
    }
}
