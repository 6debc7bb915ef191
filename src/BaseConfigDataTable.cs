/*
 * Stores config records of type T in a ScriptableObject asset. Init sizes the array, copies
 * records in from a List<T> and calls each record's Init hook. GetDataById then finds a record by
 * scanning the array in order.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseConfigDataTable<T> : ScriptableObject where T : BaseConfigData
{
    public T[] Datas;
    public virtual void Init(int length, object dataList)
    {
        Datas = new T[length];
        // If dataList is not a List<T>, the array keeps its given length but every entry stays
        // null.
        List<T> list = dataList as List<T>;
        if (list == null)
            return;
        for (int i = 0; i < list.Count; i++)
        {
            Datas[i] = list[i];
            Datas[i].Init();

        }
    }
    public T GetDataById(int id)
    {
        for (int i = 0; i < Datas.Length; i++)
        {
            if (Datas[i].Id == id)
                return Datas[i];

        }
        return null;
    }

}
