/*
 * Shows a loading caption that defaults to localized string 17 and can be replaced through
 * SetIDSRT.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading面板
/// </summary>
public class BleLoading : UGUIBaseView
{
    private Text LoadingCap;
    protected override void Init()
    {
        CreateUi("BleLoading");
        LoadingCap = UiTransform.Find("Cap").GetComponent<Text>();
        SetIDS();
    }

    protected override void SetIDS()
    {
        SetUIIDS(LoadingCap, 17);
    }

    public void SetIDSRT(string cap)
    {
        // Takes text that is already localized; no lookup or formatting is applied.
        LoadingCap.text = cap;
    }
}
