using UnityEngine;

/// <summary>
/// Texts of the MultiLanguage table in the app's language, for NGUI widgets. BaseView's
/// GetUIInfo/SetUIIDS use it too.
/// </summary>
public static class MultiLangHelper
{
    /// <summary>
    /// The row's text in the app's language, formatted with argus, and the row's type.
    /// </summary>
    public static string GetUIInfo(int langID, out IDS_Type ids_Type, params object[] argus)
    {
        string str = MonoSingleton<ConfigManager>.Instance.MultiLanguageDataTable.GetLanguageData(langID, MonoSingleton<AppManager>.Instance.IDS, out ids_Type);
        return string.Format(str, argus);
    }

    public static string GetUIInfo(int langID, params object[] argus)
    {
        IDS_Type ids_Type;
        return GetUIInfo(langID, out ids_Type, argus);
    }

    public static string GetUIInfo(UIInfoID id, params object[] argus)
    {
        return GetUIInfo((int)id, argus);
    }

    /// <summary>
    /// A text row goes to the UILabel at widgetPath under root, in the app's font; a picture row
    /// names the sprite of the UISprite there.
    /// </summary>
    public static void SetUIIDS(Transform root, string widgetPath, int langID, params object[] argus)
    {
        IDS_Type ids_Type;
        string str = GetUIInfo(langID, out ids_Type, argus);
        switch (ids_Type)
        {
            case IDS_Type.Txt:
                UILabel lbl = root.Find(widgetPath).GetComponent<UILabel>();
                lbl.trueTypeFont = MonoSingleton<AppManager>.Instance.GetFont();
                lbl.text = string.Empty;
                lbl.text = str;
                break;
            case IDS_Type.Pic:
                UISprite spr = root.Find(widgetPath).GetComponent<UISprite>();
                spr.spriteName = str;
                break;
        }
    }

    public static void SetUIIDS(Transform root, string widgetPath, UIInfoID id)
    {
        SetUIIDS(root, widgetPath, (int)id);
    }
}
