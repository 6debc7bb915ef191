/*
 * Config table of TankMonsterData with a lookup by ETankMonsterType, keyed on each row's Id.
 */
using System.Collections.Generic;

public class TankMonsterTable : BaseConfigDataTable<TankMonsterData>
{
    private Dictionary<int, TankMonsterData> dic;

    public override void Init(int length, object dataList)
    {
        base.Init(length, dataList);
    }

    public TankMonsterData DataByType(ETankMonsterType type)
    {
        // Built once from Datas on the first lookup. A repeated Id makes Dictionary.Add throw, and
        // a type with no matching Id returns null.
        if (dic == null)
        {
            dic = new Dictionary<int, TankMonsterData>();
            for (int i = 0; i < Datas.Length; i++)
            {
                dic.Add(Datas[i].Id, Datas[i]);
            }
        }
        TankMonsterData v;
        if (dic.TryGetValue((int)type, out v))
        {
            return v;
        }
        return null;
    }
}
