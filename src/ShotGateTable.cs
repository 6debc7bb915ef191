/*
 * Table of ShotGateData rows; Init only forwards to the base loader.
 */
using UnityEngine;

public class ShotGateTable : BaseConfigDataTable<ShotGateData>
{
    public override void Init(int length, object dataList)
    {
        base.Init(length, dataList);
    }
}
