/*
 * Config table of ZombieMonsterData with a lookup by ZombieMonsterType, keyed on each row's Id.
 */
using System.Collections.Generic;

public class ZombieMonsterTable : BaseConfigDataTable<ZombieMonsterData>
{
    private Dictionary<int, ZombieMonsterData> dic;

    public override void Init(int length, object dataList)
    {
        base.Init(length, dataList);
    }

    public ZombieMonsterData DataByType(ZombieMonsterType type)
    {
        // Built from Datas on the first lookup and reused afterwards. A repeated Id makes
        // Dictionary.Add throw, and a type with no matching Id returns null.
        if (dic == null)
        {
            dic = new Dictionary<int, ZombieMonsterData>();
            for (int i = 0; i < Datas.Length; i++)
            {
                dic.Add(Datas[i].Id, Datas[i]);
            }
        }
        ZombieMonsterData data;
        if (dic.TryGetValue((int)type, out data))
        {
            return data;
        }
        return null;
    }
}
