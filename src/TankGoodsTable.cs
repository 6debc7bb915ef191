/*
 * Config table of TankGoodsData with a lookup by ETankProp, keyed on each row's Id.
 */
using System.Collections.Generic;

public class TankGoodsTable : BaseConfigDataTable<TankGoodsData>
{
    private Dictionary<int, TankGoodsData> dic;

    public override void Init(int length, object dataList)
    {
        base.Init(length, dataList);
    }

    public TankGoodsData DataByType(ETankProp prop)
    {
        // Built once from Datas on the first lookup. A repeated Id makes Dictionary.Add throw, and
        // a prop with no matching Id returns null.
        if (dic == null)
        {
            dic = new Dictionary<int, TankGoodsData>();
            for (int i = 0; i < Datas.Length; i++)
            {
                dic.Add(Datas[i].Id, Datas[i]);
            }
        }
        TankGoodsData v;
        if (dic.TryGetValue((int)prop, out v))
        {
            return v;
        }
        return null;
    }
}
