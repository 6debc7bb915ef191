/*
 * Config table of ShotMonsterData that adds a lookup by ShotMonsterType, keyed on each row's Id.
 */
using System.Collections.Generic;

public class ShotMonsterTable : BaseConfigDataTable<ShotMonsterData>
{
    private Dictionary<int, ShotMonsterData> dic;

    public override void Init(int length, object dataList)
    {
        base.Init(length, dataList);
    }

    public ShotMonsterData DataByType(ShotMonsterType type)
    {
        // Built from Datas on the first lookup and reused afterwards. A repeated Id makes
        // Dictionary.Add throw, and a type with no matching Id returns null.
        if (dic == null)
        {
            dic = new Dictionary<int, ShotMonsterData>();
            for (int i = 0; i < Datas.Length; i++)
            {
                dic.Add(Datas[i].Id, Datas[i]);
            }
        }
        ShotMonsterData v;
        if (dic.TryGetValue((int)type, out v))
        {
            return v;
        }
        return null;
    }
}
