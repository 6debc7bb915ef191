/*
 * Builds the screen from its XCHealthData prefab and labels it from UI text rows 21-24 and 26.
 * SetHealthData fills the three counts and stores the callback that the OK button's handler reads
 * when clicked.
 */
using System;
using U = UnityEngine.UI;

/// <summary>
/// The XiaoC health-data screen (UGUIViewType.XiaoXHealthData): waist, neck and shoulder movement
/// counts; its OK button closes it and calls the close callback.
/// </summary>
public class XCHealthData : UGUIBaseView
{
    Action closeCB;

    public XCHealthData() { }

    protected override void Init()
    {
        CreateUi("XCHealthData");
        UiTransform.Find("Root/OKBtn").GetComponent<U.Button>().onClick.AddListener(() =>
        {
            UGUIViewManager.Instance.CloseView(UGUIViewType);
            // With no callback stored, because SetHealthData was never called or was given null,
            // the click only closes the screen.
            if (closeCB != null)
            {
                closeCB();
            }
        });
        SetIDS();
    }

    protected override void SetIDS()
    {
        SetUIIDS("Root/Title", 21);
        SetUIIDS("Root/Waist", 22);
        SetUIIDS("Root/Neck", 23);
        SetUIIDS("Root/Shoulder", 24);
        SetUIIDS("Root/OKBtn/Text", 26);
    }

    public void SetHealthData(int waist, int neck, int shoulder, Action closeCB)
    {
        this.closeCB = closeCB;
        // Each count gets one space and text row 25 after it, so a waist count of 12 reads "12 "
        // followed by that text.
        string times = " " + IDSSetting.GetUIIDS(25);
        UiTransform.Find("Root/Waist/Val").GetComponent<U.Text>().text = waist + times;
        UiTransform.Find("Root/Neck/Val").GetComponent<U.Text>().text = neck + times;
        UiTransform.Find("Root/Shoulder/Val").GetComponent<U.Text>().text = shoulder + times;
    }
}
