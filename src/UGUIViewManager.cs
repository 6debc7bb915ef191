/*
 * Lazily created singleton that holds each registered panel in ViewMap, keyed by UGUIViewType,
 * plus one shared popup. OpenView first closes or deactivates the other panels, then creates the
 * requested panel on its first request, registers it, opens it and makes it current. CloseView
 * disposes one panel and unregisters it. Panels attach to UiRooTransform, which is found by name
 * once and cached until Reset clears it along with the map.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// ui窗口管理器
/// </summary>
public class UGUIViewManager
{
    private static UGUIViewManager _Instance;
    public static UGUIViewManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new UGUIViewManager();
                _Instance.Init();
            }
            return _Instance;
        }
    }

    protected void Init()
    {
        PopupViewPrefab = Resources.Load<GameObject>("ArGun/PopupView");
    }

    private GameObject PopupViewPrefab;
    private GameObject PopupViewInstance;

    private Dictionary<UGUIViewType, UGUIBaseView> ViewMap = new Dictionary<UGUIViewType, UGUIBaseView>();

    private Transform m_uiRooTransform;
    public Transform UiRooTransform
    {
        get {
            if (m_uiRooTransform == null)
            {
                // GameObject.Find returns null when no active "ARGunUIRoot" exists, so the
                // .transform access would throw. The cache is refreshed once the root is
                // destroyed, because Unity's null check then reports null.
                m_uiRooTransform = GameObject.Find("ARGunUIRoot").transform;
            }
            return m_uiRooTransform;
        }
    }

    private UGUIBaseView m_currentView;

    public GameObject PopupView(string msg, float durationTime = 0.6f, params string[] argus)
    {
        if (PopupViewInstance == null)
        {
            PopupViewInstance = GameObject.Instantiate(PopupViewPrefab);
            PopupViewInstance.transform.parent = UiRooTransform;
            PopupViewInstance.transform.localScale = Vector3.one;
            PopupViewInstance.transform.localPosition = Vector3.zero;
        }
        // 添加或显示自动消失的弹出消息
        BlePopupViewBehaviour popupView = AddMissingComponent<BlePopupViewBehaviour>(PopupViewInstance);
        if (popupView != null)
        {
            popupView.SetMsg(msg, durationTime);
            popupView.OnDestory = () => { PopupViewInstance = null; };
        }
        return PopupViewInstance;
    }

    private T AddMissingComponent<T>(GameObject obj) where T : Component
    {
        T component = obj.GetComponent<T>();
        if (component == null)
        {
            component = obj.AddComponent<T>();
        }

        return component;
    }

    public void CloseView(UGUIViewType viewType)
    {
        if (ViewMap.ContainsKey(viewType))
        {
            // CloseView with no argument disposes the panel; a type that is not registered is
            // ignored.
            ViewMap[viewType].CloseView();
            ViewMap.Remove(viewType);
        }
    }

    public UGUIBaseView OpenView(UGUIViewType viewType,bool closeOtherView = true,bool dispose =true)
    {
        UGUIBaseView currentView = null;
        ///先关闭其它面板
        List<UGUIViewType> removeList = new List<UGUIViewType>();
        foreach (var de in ViewMap)
        {
            if (de.Key != viewType && de.Value != null)
            {
                // For example, with VersionUpdate open, OpenView(BleLoading, false) only calls
                // InactiveView on it, so it stays registered and its panel stays in place under
                // the loading view.
                if (closeOtherView)
                {
                    de.Value.CloseView(dispose);
                    removeList.Add(de.Key);
                }
                else
                {
                   de.Value.InactiveView();
                }

            }
        }
        ///针对强制释放窗口，移除关闭了的窗口
        if (dispose)
        {
            for (int i = 0; i < removeList.Count; i++)
            {
                ViewMap.Remove(removeList[i]);
            }
        }

        ///打开新的窗口
        m_currentView = null;
        if (ViewMap.ContainsKey(viewType))
        {
            m_currentView = ViewMap[viewType];
            currentView = m_currentView;
            currentView.ActiveView();
        }
        else//新的场景
        {
            // A type not listed here leaves currentView null, so nothing is registered and null is
            // returned.
            switch (viewType)
            {
                case UGUIViewType.ActiveView:
                    currentView = new ActiveView();
                    break;
                case UGUIViewType.List:
                    currentView = new BLEList();
                    break;
                case UGUIViewType.CheckSwitchFlag:
                    currentView = new CheckSwitchFlag();
                    break;
                case UGUIViewType.Searching:
                    currentView = new Searching();
                    break;
                case UGUIViewType.VersionUpdate:
                    currentView = new VersionUpdate();
                    break;
                case UGUIViewType.BleLoading:
                    currentView = new BleLoading();
                    break;
                    
                case UGUIViewType.XiaoCLogin:
                    currentView = new XCLoginView();
                    break;
                case UGUIViewType.XiaoCModeSelect:
                    currentView = new XCModeSelectView();
                    break;
                case UGUIViewType.XiaoCMsg:
                    currentView = new XCPopUpMsg();
                    break;
                case UGUIViewType.XiaoXHealthData:
                    currentView = new XCHealthData();
                    break;
                default:
                    break;
            }

            if (currentView != null)
            {
                // Registered before OpenView runs Init, so views opened from inside Init see this
                // panel in the map and keep it or close it like any other.
                ViewMap[viewType] = currentView;
                currentView.UGUIViewType = viewType;
                m_currentView = currentView;
            }

        }

        if (currentView != null)
        {
            if (!currentView.IsOpened)
            {
                // A panel that was only hidden gets its GameObject reactivated by OpenView instead
                // of running Init again.
                currentView.OpenView();
            }
            currentView.ActiveView();
        }


        return currentView;
    }

    public UGUIBaseView GetView(UGUIViewType type)
    {
        if (ViewMap.ContainsKey(type))
        {
            return ViewMap[type];
        }
        return null;
    }

    public T GetCurrentView<T>() where T : UGUIBaseView
    {
        // Returns null when the current panel is not of type T.
        return m_currentView as T;
    }

    public void Reset()
    {
        foreach (var de in ViewMap)
        {
            if (de.Value != null)
                de.Value.CloseView();
        }
        ViewMap.Clear();
        // Clearing the cached root makes the next access search the scene again.
        m_uiRooTransform = null;
        m_currentView = null;
    }
}
