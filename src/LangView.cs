/*
 * Shows a language picker with eight toggles, each labelled with text entry 36 in its own
 * language. Init preselects the toggle of the current language and keeps that language as the
 * pending choice. Toggle changes only update the pending value in tempIds. The choice is applied
 * only when the confirm button is clicked, which stores it in AppManager, saves it to PlayerPrefs
 * and relabels the main view. Cancel closes without changing anything.
 */
using UnityEngine;

/// <summary>
///多语种切换界面
/// </summary>
public class LangView : BaseView
{
    private GameObject CancelBtn;
    private GameObject SureBtn;
    private UILabel idsText1;
    private UILabel idsText2;
    private UILabel idsText3;
    private UILabel idsText4;
    private UILabel idsText5;
    private UILabel idsText6;
    private UILabel idsText7;
    private UILabel idsText8;
    /// <summary>
    /// Pending language choice. It is copied into AppManager only on confirm, so the app language
    /// stays unchanged until then.
    /// </summary>
    private IDS tempIds;
    private UIToggle lang1;
    private UIToggle lang2;
    private UIToggle lang3;
    private UIToggle lang4;
    private UIToggle lang5;
    private UIToggle lang6;
    private UIToggle lang7;
    private UIToggle lang8;

    protected override void Init()
    {
        CreateUi("LangView");
        lang1 = UiTransform.Find("Center/List/Grid/Checkbox1").GetComponent<UIToggle>();
        lang2 = UiTransform.Find("Center/List/Grid/Checkbox2").GetComponent<UIToggle>();
        lang3 = UiTransform.Find("Center/List/Grid/Checkbox3").GetComponent<UIToggle>();
        lang4 = UiTransform.Find("Center/List/Grid/Checkbox4").GetComponent<UIToggle>();
        lang5 = UiTransform.Find("Center/List/Grid/Checkbox5").GetComponent<UIToggle>();
        lang6 = UiTransform.Find("Center/List/Grid/Checkbox6").GetComponent<UIToggle>();
        lang7 = UiTransform.Find("Center/List/Grid/Checkbox7").GetComponent<UIToggle>();
        lang8 = UiTransform.Find("Center/List/Grid/Checkbox8").GetComponent<UIToggle>();
        idsText1 = lang1.transform.Find("Label").GetComponent<UILabel>();
        idsText2 = lang2.transform.Find("Label").GetComponent<UILabel>();
        idsText3 = lang3.transform.Find("Label").GetComponent<UILabel>();
        idsText4 = lang4.transform.Find("Label").GetComponent<UILabel>();
        idsText5 = lang5.transform.Find("Label").GetComponent<UILabel>();
        idsText6 = lang6.transform.Find("Label").GetComponent<UILabel>();
        idsText7 = lang7.transform.Find("Label").GetComponent<UILabel>();
        idsText8 = lang8.transform.Find("Label").GetComponent<UILabel>();

        CancelBtn = UiTransform.Find("Center/CancelBtn").gameObject;
        SureBtn = UiTransform.Find("Center/SureBtn").gameObject;
        IDS_Type IDType;

        // Each label is fetched in the language its toggle stands for rather than in the current
        // language. IDType only receives the extra out value and is not read.
        idsText1.text = MonoSingleton<ConfigManager>.Instance.MultiLanguageDataTable.GetLanguageData(36, IDS.CN, out IDType);
        idsText2.text = MonoSingleton<ConfigManager>.Instance.MultiLanguageDataTable.GetLanguageData(36, IDS.EN, out IDType);
        idsText3.text = MonoSingleton<ConfigManager>.Instance.MultiLanguageDataTable.GetLanguageData(36, IDS.KR, out IDType);
        idsText4.text = MonoSingleton<ConfigManager>.Instance.MultiLanguageDataTable.GetLanguageData(36, IDS.RU, out IDType);
        idsText5.text = MonoSingleton<ConfigManager>.Instance.MultiLanguageDataTable.GetLanguageData(36, IDS.SP, out IDType);
        idsText6.text = MonoSingleton<ConfigManager>.Instance.MultiLanguageDataTable.GetLanguageData(36, IDS.JP, out IDType);
        idsText7.text = MonoSingleton<ConfigManager>.Instance.MultiLanguageDataTable.GetLanguageData(36, IDS.PN, out IDType);
        idsText8.text = MonoSingleton<ConfigManager>.Instance.MultiLanguageDataTable.GetLanguageData(36, IDS.RO, out IDType);

        // If the current language matches none of the eight values, no toggle is preselected,
        // while tempIds still starts as that language.
        if (MonoSingleton<AppManager>.Instance.IDS == IDS.CN)
        {
            lang1.value = true;
        }
        else if (MonoSingleton<AppManager>.Instance.IDS == IDS.EN)
        {
            lang2.value = true;
        }
        else if (MonoSingleton<AppManager>.Instance.IDS == IDS.KR)
        {
            lang3.value = true;
        }
        else if (MonoSingleton<AppManager>.Instance.IDS == IDS.RU)
        {
            lang4.value = true;
        }
        else if (MonoSingleton<AppManager>.Instance.IDS == IDS.SP)
        {
            lang5.value = true;
        }
        else if (MonoSingleton<AppManager>.Instance.IDS == IDS.JP)
        {
            lang6.value = true;
        }
        else if (MonoSingleton<AppManager>.Instance.IDS == IDS.PN)
        {
            lang7.value = true;
        }
        else if (MonoSingleton<AppManager>.Instance.IDS == IDS.RO)
        {
            lang8.value = true;
        }

        // The handlers are added only after the preselection above, so setting value there never
        // runs OnSelectLang; tempIds starts as the current language.
        tempIds = MonoSingleton<AppManager>.Instance.IDS;
        EventDelegate.Add(lang1.onChange, new EventDelegate.Callback(OnSelectLang));
        EventDelegate.Add(lang2.onChange, new EventDelegate.Callback(OnSelectLang));
        EventDelegate.Add(lang3.onChange, new EventDelegate.Callback(OnSelectLang));
        EventDelegate.Add(lang4.onChange, new EventDelegate.Callback(OnSelectLang));
        EventDelegate.Add(lang5.onChange, new EventDelegate.Callback(OnSelectLang));
        EventDelegate.Add(lang6.onChange, new EventDelegate.Callback(OnSelectLang));
        EventDelegate.Add(lang7.onChange, new EventDelegate.Callback(OnSelectLang));
        EventDelegate.Add(lang8.onChange, new EventDelegate.Callback(OnSelectLang));
        // Sets the title and button labels by text id through the base class.
        SetIDS();
    }

    protected override void SetIDS()
    {
        SetUIIDS("Center/Label", 160);
        SetUIIDS("Center/SureBtn/Label", 153);
        SetUIIDS("Center/CancelBtn/Label", 154);
    }

    /// <summary>
    /// Runs on every change of any toggle and does not depend on which toggle fired. It scans the
    /// toggles in order 1 to 8 and takes the first one whose value is true. If none is on, tempIds
    /// keeps its previous value.
    /// </summary>
    void OnSelectLang()
    {
        Debug.Log("OnSelectLang");
        if (lang1.value)
        {
            tempIds = IDS.CN;
        }
        else if (lang2.value)
        {
            tempIds = IDS.EN;
        }
        else if (lang3.value)
        {
            tempIds = IDS.KR;
        }
        else if (lang4.value)
        {
            tempIds = IDS.RU;
        }
        else if (lang5.value)
        {
            tempIds = IDS.SP;
        }
        else if (lang6.value)
        {
            tempIds = IDS.JP;
        }
        else if (lang7.value)
        {
            tempIds = IDS.PN;
        }
        else if (lang8.value)
        {
            tempIds = IDS.RO;
        }
        // Only re-applies this view's own labels; the pending choice is not applied to the app
        // here.
        SetIDS();
    }

    protected override void OnClickHandler(GameObject go)
    {
        base.OnClickHandler(go);
        if (go == SureBtn)
        {
            // Commits the pending choice and saves it as the enum's integer value under the key
            // "IDS", so the choice persists through PlayerPrefs beyond this session.
            MonoSingleton<AppManager>.Instance.IDS = tempIds;
            PlayerPrefs.SetInt("IDS", (int)MonoSingleton<AppManager>.Instance.IDS);

            // The main view's labels were set under the previous language, so UpdateLang
            // re-applies its text ids before this view closes.
            MainView mainView = Singleton<ViewManager>.Instance.GetView(ViewType.MainView) as MainView;
            mainView.UpdateLang();
            CloseView();
        }
        else if (go == CancelBtn)
        {
            // Cancel discards tempIds, and both AppManager's language and the saved preference
            // stay as they were.
            CloseView();
        }
    }
}
