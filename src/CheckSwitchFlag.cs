/*
 * Decides how the gun connection flow starts. Init runs CheckSwitch at once, and the OK button
 * runs it again. When ArGunImpl.SwitchFlag is set, it hides the prompt, shows the loading view
 * alongside it and asks the server for the current flag. Otherwise, or after a successful reply,
 * it opens Searching and starts the BLE scan, which disposes this view. A failed reply shows the
 * prompt again for another try.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 点击激活界面
/// </summary>
public class CheckSwitchFlag : UGUIBaseView
{
    private Button OkBtn;
    private GameObject rootObj;

    protected override void Init()
    {
        CreateUi("CheckSwitchFlag");
        rootObj = UiTransform.Find("Root").gameObject;
        OkBtn = UiTransform.Find("Root/OKBtn").GetComponent<Button>();
        OkBtn.onClick.AddListener(CheckSwitch);
        SetIDS();
        CheckSwitch();
    }

    protected override void SetIDS()
    {
        SetUIIDS("Root/Cap", 1);
        SetUIIDS("Root/OKBtn/Text", 16);
    }

    /// <summary>
    /// 连接领取注册的枪支
    /// </summary>
    private void CheckSwitch()
    {
        if (CheckGyroValid())
        {
            if (ArGunImpl.Instance.SwitchFlag)
            {
                rootObj.SetActive(false);
                // Opened with closeOtherView false, so this view stays registered and its prompt
                // can be shown again if the request fails.
                BleLoading bleLoding= UGUIViewManager.Instance.OpenView(UGUIViewType.BleLoading, false) as BleLoading;
                bleLoding.SetIDSRT(IDSSetting.GetUIIDS(18));
                Dictionary<string, string> dict = new Dictionary<string, string>
                    {
                        { "OPType", (200).ToString() },
                        { "switchType", (0).ToString() },
                        { "platform", "1" }
                    };
                Message message = new Message(
                  MESSAGE_ID.REQ_SHOP, MESSAGE_ID.RES_SHOP,
                  "Shop.aspx", dict, delegate (Message m){
                      UGUIViewManager.Instance.CloseView(UGUIViewType.BleLoading);
                      if (m.Result == RESULT_TYPE.SUCCESS)
                      {
                          // int.Parse throws if the reply lacks a numeric "SwitchFalg" value, and
                          // only 1 keeps the flag set.
                          int switchFlag = int.Parse(m.m_dicParameters["SwitchFalg"]);
                          ArGunImpl.Instance.SwitchFlag = switchFlag == 1;
                          // Saved so that later launches start from the server's value.
                          PlayerPrefs.SetInt("SwitchFalg", switchFlag);
                          PlayerPrefs.Save();
                          Searching searching = UGUIViewManager.Instance.OpenView(UGUIViewType.Searching) as Searching;
                          searching.StartSearchBLE();
                      }
                      else
                      {
                          rootObj.SetActive(true);
                      }
                      return true;
                  });
                message.NeedNetWork = true;
                MessageManager.Instance.Send(message);
            }
            else
            {
                Searching searching = UGUIViewManager.Instance.OpenView(UGUIViewType.Searching) as Searching;
                searching.StartSearchBLE();
            }
        }
    }

    private  bool CheckGyroValid()
    {
        bool valid = true;
        return valid;
    }
}
