/*
 * Drives a confirmation and notice dialog built from the "MessageView" UI prefab. Init finds the
 * labels and buttons once and wires both buttons to private handlers. Each display method first
 * calls ViewOtherMessage to restore the default two-button layout, then hides or relabels parts
 * for its case, so changes from an earlier call do not carry into the next. Callers register
 * actions with ListenBtnCallback. Either button plays a click sound, closes the view, then runs
 * its stored action if one is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 确认框界面
/// </summary>
public class MessageView : BaseView
{
    private UILabel _messageLabel;
    private UILabel titleLabel;
    /// <summary>
    /// The parent objects of the two count labels are the reward rows, which are shown or hidden as
    /// whole rows.
    /// </summary>
    private UILabel bbtangCntLabel;
    private UILabel goldCntLabel;
    private UIButton sureButton;
    private UIButton cancelButton;

    /// <summary>
    /// Nothing clears these after the dialog closes, so a later show that does not call
    /// ListenBtnCallback again reuses the previous actions.
    /// </summary>
    private Action _onSureBtnClick;
    private Action _onCancelBtnClick;

    public MessageView() { }

    protected override void Init()
    {
        _cancelVpTimer = false;
        CreateUi("MessageView");
        // Paths are relative to the prefab root. If a child is missing, Find returns null and the
        // GetComponent call throws.
        _messageLabel = UiTransform.Find("center/message/context").GetComponent<UILabel>();
        titleLabel = UiTransform.Find("center/title").GetComponent<UILabel>();
        bbtangCntLabel = UiTransform.Find("center/message/reward/bbtang/label").GetComponent<UILabel>();
        goldCntLabel = UiTransform.Find("center/message/reward/gold/label").GetComponent<UILabel>();
        sureButton = UiTransform.Find("center/surebutton").GetComponent<UIButton>();
        sureButton.onClick.Add(new EventDelegate(OnSureButtonClick));
        cancelButton = UiTransform.Find("center/cancelbutton").GetComponent<UIButton>();
        cancelButton.onClick.Add(new EventDelegate(OnCancelButtonClick));

        SetIDS();
    }

    protected override void SetIDS() { }

    /// <summary>
    /// Sets the default layout: title, message and both reward rows visible, and the sure button
    /// labelled "是" at (195,-110) with cancel at (-195,-110). Callers then undo whatever their case
    /// does not need.
    /// </summary>
    private void ViewOtherMessage()
    {
        titleLabel.gameObject.SetActive(true);
        titleLabel.enabled = true;
        _messageLabel.gameObject.SetActive(true);
        _messageLabel.enabled = true;
        bbtangCntLabel.transform.parent.gameObject.SetActive(true);
        goldCntLabel.transform.parent.gameObject.SetActive(true);
        sureButton.gameObject.SetActive(true);
        sureButton.transform.localPosition = new Vector3(195, -110);
        sureButton.transform.Find("label").GetComponent<UILabel>().text = "是";
        cancelButton.gameObject.SetActive(true);
        cancelButton.transform.localPosition = new Vector3(-195, -110);
    }

    /// <summary>
    /// 监听确定按钮事件
    /// </summary>
    public void ListenBtnCallback(Action onSureBtnClick, Action onCancelBtnClick)
    {
        // Overwrites any earlier actions. Passing null removes that button's action, but the
        // button still closes the view.
        _onSureBtnClick = onSureBtnClick;
        _onCancelBtnClick = onCancelBtnClick;
    }

    /// <summary>
    /// 确认按钮按下事件
    /// </summary>
    private void OnSureButtonClick()
    {
        SoundManager.Instance.PlayAudioEffect("10001-ui-dianji", 1.0f);
        // Closing before the callback means a callback that shows this dialog again is not closed
        // by this handler.
        Close();
        if (_onSureBtnClick != null)
        {
            _onSureBtnClick();
        }
    }

    /// <summary>
    /// 取消按钮按下事件
    /// </summary>
    private void OnCancelButtonClick()
    {
        SoundManager.Instance.PlayAudioEffect("10001-ui-dianji", 1.0f);
        Close();
        if (_onCancelBtnClick != null)
        {
            _onCancelBtnClick();
        }
    }


    /// <summary>
    /// 显示提示信息
    /// </summary>
    public void ShowMessage(string context, string title, bool titleview, bool isbutton = true)
    {
        ViewOtherMessage();
        // Disabling the label hides only its text while its object stays active; the title text is
        // assigned either way.
        titleLabel.enabled = titleview;
        titleLabel.text = title;
        _messageLabel.text = context;
        bbtangCntLabel.transform.parent.gameObject.SetActive(false);
        goldCntLabel.transform.parent.gameObject.SetActive(false);
        // With isbutton false, one centred button labelled "返回" replaces the pair. Vector3.down *
        // 110 is (0,-110,0).
        if (!isbutton)
        {
            sureButton.transform.Find("label").GetComponent<UILabel>().text = "返回";
            cancelButton.gameObject.SetActive(false);
            sureButton.transform.localPosition = Vector3.down * 110;
        }
    }

    /// <summary>
    /// 购买体力提示信息
    /// </summary>
    public void BuyStrength(string context, string title)
    {
        ViewOtherMessage();
        titleLabel.text = title;
        _messageLabel.text = context;
        bbtangCntLabel.transform.parent.gameObject.SetActive(false);
        goldCntLabel.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// 奖励提示信息
    /// </summary>
    public void ShowReward(int bbtangCnt, int goldCnt)
    {
        ViewOtherMessage();
        // Only the message text is hidden; the reward rows stay visible from ViewOtherMessage.
        _messageLabel.enabled = false;
        titleLabel.text = GetUIInfo(1400);
        cancelButton.gameObject.SetActive(false);
        sureButton.transform.localPosition = Vector3.down * 110;

        // Concatenating with string.Empty turns the count into text, so 5 becomes "5".
        bbtangCntLabel.text = bbtangCnt + string.Empty;
        goldCntLabel.text = goldCnt + string.Empty;
        sureButton.transform.Find("label").GetComponent<UILabel>().text = "确定";
    }

    /// <summary>
    /// 铀元素不足，购买铀元素
    /// </summary>
    public void NotEnoughBangBangTang(Action sureAction, Action backAction)
    {
        // BuyCoin takes the title first, then the context.
        BuyCoin(GetUIInfo(1407), GetUIInfo(1406));
        // sureAction runs from the sure button and backAction from cancel, each after the view
        // closes.
        ListenBtnCallback(sureAction, backAction);
        SoundManager.Instance.PlayAudioEffect("Sound_ui_003", 1.0f);
    }

    /// <summary>
    /// 购买铀元素信息
    /// </summary>
    public void BuyCoin(string title, string context)
    {
        ViewOtherMessage();
        titleLabel.text = title;
        _messageLabel.text = context;
        bbtangCntLabel.transform.parent.gameObject.SetActive(false);
        goldCntLabel.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// 关闭视图
    /// </summary>
    private void Close() { base.CloseView(true); }
}
