/*
 * Config rows holding a count, a text, a keyword and a sound name; Init only forwards to the base
 * loader.
 */
using UnityEngine;
using System;

public class FieldrunnersCombTable : BaseConfigDataTable<FieldrunnersCombData>
{
    public override void Init(int length, object dataList)
    {
        base.Init(length, dataList);
    }
}

[Serializable] // used for table data reader
public class FieldrunnersCombData : BaseConfigData
{
    public int Count;
    public string Content;
    public string Keyword;
    public string Sound;
}
