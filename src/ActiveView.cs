/*
 * Runs the activation-code scan screen. Init builds the panel, attaches a BarcodeCam to its root,
 * starts it with this view and wires the back button. ScanResult turns a scan outcome into a
 * localized tip, and on success clears ArGunImpl.SwitchFlag and saves 0 under the "SwitchFalg"
 * key. ActiveSuccess and the back button report true or false through the callback stored by
 * SetCb, so SetCb must run first because the callback is invoked without a null check. Closing the
 * view always turns the AR camera off.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 类描述: 激活界面
/// </summary>
public class ActiveView : UGUIBaseView
{
    private ScreenOrientation mScreenOrientation; // 屏幕方向
    private Action<bool> OnScanCDKResult; // 扫描结果回调
    private Text m_activeTips;

    private BarcodeCam barcodeCam;
    private Button backBtn;
    public RawImage uiTexture;   // 驱动此脚本的UI

    private GameObject TipsObj;
    private Text TipsCap;

    protected override void Init()
    {
        CreateUi("ActiveView");
        TipsObj = UiTransform.Find("ActiveTips").gameObject;
        TipsCap = UiTransform.Find("ActiveTips/Cap").GetComponent<Text>();
        // The tip panel starts hidden, and only ShowTips reveals it.
        HideTips();
        SetIDS();
        uiTexture = UiTransform.Find("Center/webcodecam").GetComponent<RawImage>();
        // Added to the panel's own GameObject, so it is destroyed together with the panel when the
        // view is disposed.
        barcodeCam = UiTransform.gameObject.AddComponent<BarcodeCam>();
        backBtn = UiTransform.Find("TopLeft/Image").GetComponent<Button>();
        backBtn.onClick.AddListener(() =>
        {
            ArGunImpl.Instance.ChangeCameraState(false);
            UGUIViewManager.Instance.CloseView(UGUIViewType.ActiveView);
            // Runs after the view is closed and removed from the manager, so the callback can open
            // another view while this one is no longer registered.
            OnScanCDKResult(false);
        });
        barcodeCam.Play(this);
        CheckScreenOrientation();
    }

    public void CheckScreenOrientation()
    {
    }

    protected override void SetIDS()
    {
        SetUIIDS("Tips", 13);
        SetUIIDS("ActiveTips/Cap", 10);
    }

    internal void SetCb(Action<bool> onScanCDKResult)
    {
        OnScanCDKResult = onScanCDKResult;
    }

    internal void ScanResult(RESULT_TYPE result)
    {
        // 激活成功
        if (result == RESULT_TYPE.SUCCESS)
        {
            ArGunImpl.Instance.SwitchFlag = false;
            PlayerPrefs.SetInt("SwitchFalg", 0);
            PlayerPrefs.Save();
            ShowTips(IDSSetting.GetUIIDS(10));
        }
        else
        {
            // 激活失败
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("Active failure:");
            // Maps the result to a localized string ID: both NOMATCH codes and INVALIDCODE give
            // 11, NETWORK_ERROR gives 12, OVERLOAD gives 14, and any other value falls back to 11;
            // e.g. OVERLOAD shows string 14.
            int ids = 0;
            switch (result)
            {
                case RESULT_TYPE.NOMATCH_CODE_UUID:
                case RESULT_TYPE.NOMATCH_CODE_FUN:
                case RESULT_TYPE.INVALIDCODE: // 无效码
                    ids = 11;
                    break;
                case RESULT_TYPE.NETWORK_ERROR:
                    ids = 12;
                    break;
                case RESULT_TYPE.OVERLOAD: // 有效码达到上线，不能激活
                    ids = 14;
                    break;
                default: // 无效码
                    ids = 11;
                    break;
            }
            ShowTips(IDSSetting.GetUIIDS(ids));
        }
    }

    private void ShowTips(string cap)
    {
        TipsObj.SetActive(true);
        TipsCap.text = cap;
    }

    internal void HideTips()
    {
        TipsObj.SetActive(false);
    }

    internal void ActiveSuccess()
    {
        TipsObj.SetActive(false);
        OnScanCDKResult(true);
        UGUIViewManager.Instance.CloseView(UGUIViewType.ActiveView);
    }

    public override void CloseView(bool dispose = true)
    {
        base.CloseView(dispose);
        // Runs after the base close, so the camera is switched off whether the panel is destroyed
        // or only hidden.
        ArGunImpl.Instance.ChangeCameraState(false);
    }
}
