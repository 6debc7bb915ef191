/// <summary>
/// Config table of ZombieGateData rows; Init only passes through to the base.
/// </summary>
public class ZombieGateTable : BaseConfigDataTable<ZombieGateData>
{
    public override void Init(int length, object dataList)
    {
        base.Init(length, dataList);
    }
}
