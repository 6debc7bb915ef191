/*
 * Localized text rows: each row has one column per supported language and an IDS_Type, and the
 * table picks the column for a given language, by default the app's current one.
 */
using UnityEngine;
using System;

[Serializable] // used for table data reader
public class MultiLanguageData : BaseConfigData
{
    [EnumMap]
    public IDS_Type IDS_Type;
	public string Lang_1;
	public string Lang_2;
	public string Lang_3;
	public string Lang_4;
	public string Lang_5;
	public string Lang_6;
	public string Lang_7;
	public string Lang_8;
}

public class MultiLanguageDataTable : BaseConfigDataTable<MultiLanguageData>
{
    public string GetLanguageData(int id)
    {
        IDS_Type type;
        // The text type is dropped here; callers that need it use the three-argument overload.
        return GetLanguageData(id, AppManager.Instance.IDS, out type);
    }
    public string GetLanguageData(int id, IDS ids, out IDS_Type ids_type)
    {
        MultiLanguageData data = GetDataById(id);
        // The row's type is reported even when no language column matches.
        ids_type = data.IDS_Type;
        string result = string.Empty;
        // Languages map in order CN, EN, KR, RU, SP, JP, PN, RO to Lang_1 through Lang_8; an IDS
        // value outside these leaves the empty string.
        switch(ids)
        {
            case IDS.CN:
                result = data.Lang_1;
                break;
            case IDS.EN:
                result = data.Lang_2;
                break;
            case IDS.KR:
                result = data.Lang_3;
                break;
            case IDS.RU:
                result = data.Lang_4;
                break;
            case IDS.SP:
                result = data.Lang_5;
                break;
            case IDS.JP:
                result = data.Lang_6;
                break;
            case IDS.PN:
                result = data.Lang_7;
                break;
            case IDS.RO:
                result = data.Lang_8;
                break;
        }
        return result;
    }
}
