/*
 * Runs the startup version check and the app update. Init hides both the prompt and the progress
 * panel, then CheckVersion sends the request while the loading view is shown alongside. The reply
 * sets ArGunImpl.GunIDs. If an update is offered, the prompt appears and the flow waits; otherwise
 * it moves on to CheckSwitchFlag or Searching depending on SwitchFlag. Update starts the update
 * through a Java static call or by opening the returned URL, then a coroutine shows progress and
 * quits the app.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 版本更新
/// </summary>
public class VersionUpdate : UGUIBaseView
{
    private GameObject rootObj;
    private GameObject UpdateLoadingObj;
    private Text UpdateProcessingVal;
    private Button SkipBtn;
    private Button UpdateBtn;
    private string versionURL;

    private Text TitleCap;
    private Text ContentCap;
    private Text NxtBtnCap;
    private Text UpdateBtnCap;

    private AndroidJavaClass VersionManager;
    private bool isUpdateing;

    protected override void Init()
    {
        CreateUi("VersionUpdate");
        SkipBtn = UiTransform.Find("Root/SkipBtn").GetComponent<Button>();
        UpdateBtn = UiTransform.Find("Root/UpdateBtn").GetComponent<Button>();
        rootObj = UiTransform.Find("Root").gameObject;
        UpdateLoadingObj = UiTransform.Find("UpdateLoading").gameObject;
        rootObj.SetActive(false);
        UpdateLoadingObj.SetActive(false);
        UpdateProcessingVal = UiTransform.Find("UpdateLoading/ProcessingVal").GetComponent<Text>(); 
        SkipBtn.onClick.AddListener(() => {
            
            // Opening with the default arguments disposes this panel.
            UGUIViewManager.Instance.OpenView(UGUIViewType.CheckSwitchFlag);
        });
        UpdateBtn.onClick.AddListener(UpdateVersion);
        SetIDS();
        CheckVersion();
    }

    private void CheckVersion()
    {
        BleLoading bleLoding = UGUIViewManager.Instance.OpenView(UGUIViewType.BleLoading, false) as BleLoading;
        bleLoding.SetIDSRT(IDSSetting.GetUIIDS(17));
        Dictionary<string , string> dict = new Dictionary<string,string>
            {
                { "OPType", ((int)OPType.CheckVersion).ToString() },
                { "appKey", ArGunImpl.Instance.AppKey },
                { "Ver", ArGunImpl.Instance.CurrentVersion.ToString() },
                { "platform", "1" }
            };
        Message message = new Message(
          MESSAGE_ID.REQ_SHOP, MESSAGE_ID.RES_SHOP,
          "Shop.aspx", dict, delegate (Message m) {
              UGUIViewManager.Instance.CloseView(UGUIViewType.BleLoading);
              // Stays true unless the server offers an update, so a failed request also moves on
              // without showing the prompt.
              bool needChange = true;
              if (m.Result == RESULT_TYPE.SUCCESS)
              {
                  if (m.m_dicParameters["updateFlag"] == "1")
                  {
                      needChange = false;
                      versionURL = m.m_dicParameters["verUrl"];
                      rootObj.SetActive(true);
                  }
                  string currGunIDs = m.m_dicParameters["GunIDs"];
                  // Stored so that a later check that fails can still use the last list from the
                  // server.
                  PlayerPrefs.SetString("GunIDs", currGunIDs);
              }
              // Read back on success and on failure alike, and without a stored value the built-in
              // list is used; e.g. "A|B" becomes ["A", "B"].
              string[] newGunIDs = SplitVoString(PlayerPrefs.GetString("GunIDs", "AR_GUN|SuperAR|MINI_GUN|EAGLE"), "|");
              ArGunImpl.Instance.GunIDs = newGunIDs;
              if (needChange)
              {
                  if (ArGunImpl.Instance.SwitchFlag)
                  {
                      UGUIViewManager.Instance.OpenView(UGUIViewType.CheckSwitchFlag);
                  }
                  else
                  {
                      Searching searching = UGUIViewManager.Instance.OpenView(UGUIViewType.Searching) as Searching;
                      searching.StartSearchBLE();
                  }
              }
              return true;
          });
        message.NeedNetWork = true;
        MessageManager.Instance.Send(message);
    }

    protected override void SetIDS()
    {
        SetUIIDS("Root/CapTitle", 2);
        SetUIIDS("Root/CapContent", 3);
        SetUIIDS("Root/SkipBtn/Text", 5);
        SetUIIDS("Root/UpdateBtn/Text", 4);
    }

    private void UpdateVersion()
    {
        // 只更新一次
        if (isUpdateing)
        {
            return;
        }

        isUpdateing = true;
        TextAsset toolConfig = Resources.Load<TextAsset>("CommonToolConfig");
        // Newlines, spaces, tabs and carriage returns are all stripped before the text is handed
        // to the Java UpdateApp call.
        string configText = toolConfig.text.Replace("\n", string.Empty).Replace(" ", string.Empty).Replace("\t", string.Empty).Replace("\r", string.Empty);

        if (ArGunImpl.Instance.CurrentVersion < 2000)
        {
            VersionManager = new AndroidJavaClass("com.pelvelix.versionmanager.VersionManager");
            VersionManager.CallStatic("UpdateApp", versionURL, configText);
        }
        else
        {
            Application.OpenURL(versionURL);
        }

        // The coroutine runs on ArGunImpl.Instance because this view is a plain class rather than
        // a MonoBehaviour and cannot start coroutines itself.
        ArGunImpl.Instance.StartCoroutine(UpdateApp());
    }

    private IEnumerator UpdateApp()
    {
        yield return null;
        //==========如果是大于2000的Controller 配套版本则不进度更新
        if (ArGunImpl.Instance.CurrentVersion < 2000)
        {
            rootObj.SetActive(false);
            UpdateLoadingObj.SetActive(true);
            float processingVal = VersionManager.CallStatic<float>("UpdateProcessing");
            // Polled once per frame until it reaches 0.99; e.g. 0.456 shows as CeilToInt(45.6),
            // which is "46%".
            while (processingVal < 0.99f)
            {
                UpdateProcessingVal.text = Mathf.CeilToInt(processingVal * 100) + "%";
                yield return null;
                processingVal = VersionManager.CallStatic<float>("UpdateProcessing");
            }
        }
        yield return new WaitForSeconds(1f);

        // Both version branches reach this point, so the app always quits one second after the
        // update starts.
        Application.Quit();
    }


    /// <summary>
    /// Trims whitespace and any leading '[' and trailing ']', turns the delimiter into ':' and
    /// splits on it; e.g. "[A|B]" with "|" gives "A:B", then ["A", "B"]. A ':' inside an entry also
    /// splits it, and an empty string gives one empty entry.
    /// </summary>
    private string[] SplitVoString(string str, string delimiter = ",")
    {
        string[] newArr = new string[0];
        if (str != null)
        {
            str = str.Trim();
            str = str.TrimStart('[');
            str = str.TrimEnd(']');
            str = str.Replace(delimiter, ":");
            newArr = str.Split(':');

        }
        return newArr;
    }
}
