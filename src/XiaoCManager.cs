/*
 * A scene-level singleton that opens the login, mode-select and health-data views, switching the
 * camera state through ArGunImpl before each one. It also holds the login callback and the mode
 * flag that the mode-select view reads.
 */
using System;
using UnityEngine;
/// <summary>
/// 管理登录场景
/// </summary>
public class XiaoCManager : MonoBehaviour
{
    public LoginPanel LoginPanel { get; private set; }
    public GyroscopeCtr GyroscopeCtr { get; private set; }
    public Action<bool> OnLoginSuccessHandler { get; private set; }
    public bool IsNormalMode { get; set; }
    static XiaoCManager m_xiaoCManager;
    public static XiaoCManager Instance
    {
        get
        {
            return m_xiaoCManager;
        }
    }
    private void Awake()
    {
        // Instance stays null until an object's Awake runs; if several exist, the last one awoken
        // wins.
        m_xiaoCManager = this;
        // LoginPanel must be on the same GameObject, or the next line throws.
        LoginPanel = GetComponent<LoginPanel>();
        GyroscopeCtr = LoginPanel.gyroscope;
    }
    /// <summary>
    /// 打开登录界面
    /// </summary>
    public void OpenLoginView(Action<bool> onLoginSuccessHandler)
    {
        ArGunImpl.Instance.ChangeCameraState(true);
        OnLoginSuccessHandler = onLoginSuccessHandler;
        UGUIViewManager.Instance.OpenView(UGUIViewType.XiaoCLogin, true, true);
    }

    /// <summary>
    /// 展示模式选择界面
    /// </summary>
    public void OpenModeSelectView()
    {
        ArGunImpl.Instance.ChangeCameraState(true);
        UGUIViewManager.Instance.OpenView(UGUIViewType.XiaoCModeSelect, true, true);
    }

    /// <summary>
    /// 展示健康数据界面
    /// </summary>
    public void OpenHealthDataView(int waist = 0, int neck = 0, int shoulder = 0, Action CloseCB = null)
    {
        ArGunImpl.Instance.ChangeCameraState(true);
        // The view that OpenView returns is cast to XCHealthData, so the XiaoXHealthData type must
        // open that class.
        XCHealthData healthDataView = (XCHealthData)UGUIViewManager.Instance.OpenView(UGUIViewType.XiaoXHealthData, true, true);
        healthDataView.SetHealthData(waist, neck, shoulder, CloseCB);
    }

    public static void CreateXiaoCManager()
    {
        GameObject xiaoCPlayer = Instantiate(Resources.Load<GameObject>("XiaoCPlayer"));
        xiaoCPlayer.name = "XiaoCPlayer";
    }
}
