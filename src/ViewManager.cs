/*
 * Keeps one BaseView per ViewType in ViewMap, creating a view from a switch over the types the
 * first time it opens, and remembers the last opened view as the current one. By default OpenView
 * closes every other view and removes it from the map, then reuses or creates the requested view,
 * opens it if it is not yet opened, and activates it. PopupView shows a toast from the prefab
 * loaded in Init, parented under the UI root found by tag. Reset closes every view, clears the map
 * and forgets the cached UI root so it is looked up again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ViewManager:Singleton<ViewManager>
{

    /// <summary>
    /// A type that is neither in this map nor handled by the switch in OpenView yields null.
    /// </summary>
    private Dictionary<ViewType, BaseView> ViewMap = new Dictionary<ViewType, BaseView>(); //视图列表

    public Camera UICamera { private set; get; }
    private GameObject PopupViewPrefab;
    private GameObject PopupViewInstance;

    protected override void Init()
    {
        base.Init();
        PopupViewPrefab = Resources.Load<GameObject>("Prefabs/UI/PopupView");
    }


    /// <summary>
    /// 这边写死UIRoot的tag名称UIRoot！！！美术做的时候需要主要
    /// </summary>
    private Transform m_uiRooTransform;
    /// <summary>
    /// Looked up by the "UIRoot" tag on first access and after Reset. UICamera is set only here, so
    /// it stays null until this property has been read.
    /// </summary>
    public Transform UiRooTransform
    {
        get
        {
            if (m_uiRooTransform == null)
            {
                m_uiRooTransform = GameObject.FindGameObjectWithTag("UIRoot").transform;
                UICamera = m_uiRooTransform.GetComponentInChildren<Camera>();
            }
            return m_uiRooTransform;
        }
    }


    /// <summary>
    /// 打开指定的view。如果没有则创建，有则显示(分两种情况，一种是不同的View各自保持原数据，也有View要关闭的) 并返回这个view/
    /// </summary>
    /// <param name="viewType"></param>
    /// <returns></returns>
    public BaseView OpenView(ViewType viewType, params object[] args)
    {
        // This overload always closes and disposes every other view.
        return OpenView(viewType, true, true);
    }

    /// <summary>
    /// 弹出提示
    /// </summary>
    /// <param name="content"></param>
    /// <param name="durationTime"></param>
    /// <param name="showTime"></param>
    /// <returns></returns>
    public GameObject PopupView(string content, float durationTime = 2.0f, bool showTime = false, bool stackingPopup = false)
    {
        if (PopupViewInstance == null || stackingPopup)
        {
            // Only one toast exists at once unless stackingPopup; a new message reuses the current instance.
            PopupViewInstance = MonoBehaviour.Instantiate(PopupViewPrefab);
            PopupViewInstance.transform.parent = UiRooTransform;
            PopupViewInstance.transform.localScale = Vector3.one;
            PopupViewInstance.transform.localPosition = Vector3.zero;
        }

        // NGUI's AddMissingComponent returns the existing component or adds one, so a reused toast
        // just receives the new message.
        PopupViewBehaviour script = NGUITools.AddMissingComponent<PopupViewBehaviour>(this.PopupViewInstance);
        if (script != null)
        {
            script.SetMsg(content, durationTime, showTime);

            // Clearing the field when the popup is destroyed makes the next call create a new
            // instance.
            script.OnDestory = () =>
            {
                PopupViewInstance = null;
            };
        }
        return PopupViewInstance;
    }

    public BaseView OpenView(ViewType viewType, bool closeOtherView = true, bool dispose = true)
    {
        BaseView view = null;

        // Each other non-null view gets CloseView(dispose). With dispose false, closed views stay
        // in the map and are reused with their state on the next open.
        if (closeOtherView)
        {
            List<ViewType> keys = new List<ViewType>();
            foreach (KeyValuePair<ViewType, BaseView> kvp in ViewMap)
            {
                if (kvp.Key != viewType)
                {
                    if (kvp.Value != null)
                    {
                        kvp.Value.CloseView(dispose);
                        keys.Add(kvp.Key);
                    }
                }
            }

            //解决上面循环字典不能修改的问题
            if (dispose)
            {
                for (int i = 0; i < keys.Count; i++)
                {
                    ViewMap.Remove(keys[i]);
                }
            }

            //重置现在激活中的View
            m_currentView = null;
        }

        // An existing view is reused: it is opened again only when IsOpened is false, but
        // ActiveView runs on every call.
        if (ViewMap.ContainsKey(viewType))
        {
            m_currentView = ViewMap[viewType];
            view = m_currentView;
        }
        else
        {
            // An unhandled type leaves view null. Nothing is added to the map, and null is
            // returned.
            switch (viewType)
            {
                case ViewType.LoadingView:
                    {
                        view = new LoadingView();
                        break;
                    }
                case ViewType.MainView:
                    {
                        view = new MainView();
                        break;
                    }
                case ViewType.ShotView:
                    {
                        view = new ShotView();
                        break;
                    }
                case ViewType.MessageView:
                    {
                        view = new MessageView();
                        break;
                    }
                case ViewType.ZombieView:
                    {
                        view = new ZombieView();
                        break;
                    }
                case ViewType.FieldrunnersView:
                    view = new FieldrunnersView();
                    break;
                case ViewType.ConfigView:
                    view = new ConfigView();
                    break;
                case ViewType.TankView:
                    view = new TankView();
                    break;
                case ViewType.HelpView:
                    view = new HelpView();
                    break;
                case ViewType.ExitView:
                    view = new ExitView();
                    break;
                case ViewType.StartView:
                    view = new StartView();
                    break;
                case ViewType.LangView:
                    view = new LangView();
                    break;
                case ViewType.WaitLoadView:
                    view = new WaitLoadView(false);
                    break;
                default:
                    {
                        break;
                    }
            }

            if (view != null)
            {
                // The view is stored before it opens, so GetView returns it from then on.
                ViewMap[viewType] = view; //添加到ViewMap
                view.ViewType = viewType; //记录viewType
                m_currentView = view;
            }
        }

        if (view != null)
        {
            if (!view.IsOpened)
            {
                view.OpenView();
            }
            view.ActiveView();
        }

        return view;
    }

    /// <summary>
    /// 返回指定的view
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public BaseView GetView(ViewType type)
    {
        // Returns only views already created; this never creates one.
        if (ViewMap.ContainsKey(type))
        {
            return ViewMap[type];
        }
        return null;
    }

    BaseView m_currentView;

    /// <summary>
    /// The as-cast yields null when no view is current or the current view is of another type.
    /// </summary>
    public T GetCurrentView<T>() where T : BaseView
    {
        return m_currentView as T;
    }

    /// <summary>
    /// 重置初始化
    /// </summary>
    public void Reset()
    {
        // Every view is closed with dispose true, including the current one.
        foreach (KeyValuePair<ViewType, BaseView> kvp in ViewMap)
        {
            if (kvp.Value != null)
            {
                kvp.Value.CloseView(true);
            }
        }
        ViewMap.Clear();

        // Forces the UI root and UICamera to be looked up again on the next access.
        m_uiRooTransform = null;
        m_currentView = null;
    }

}
