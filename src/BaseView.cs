/*
 * Base class for UI screens built from one prefab. The prefab is loaded either through Resources
 * under "Prefabs/UI/" or as a bundle through ResourceManager. CreateUi starts the load, and
 * OnResourceLoaded instantiates the prefab under the ViewManager UI root. InitComplete then routes
 * clicks on the active child UIButtons to OnClickHandler. OpenView and CloseView track IsOpened
 * and reactivate, hide or destroy the instance, while subclasses supply Init, SetIDS, ActiveView
 * and their own click handling.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class BaseView
{
    protected string m_fileId;
    protected string m_resName;
    protected bool m_fromBundle;
    protected Transform UiTransform;
    public BaseView ParentView;
    public bool IsOpened;
    public ViewType ViewType;
    protected GameObject CenterObj;
    GameObject UiGameObject;
    /// <summary>
    /// 是否随View的关闭，关闭所有的vp_timer
    /// </summary>
    public bool _cancelVpTimer = true;
    /// <summary>
    /// Both constructors set _cancelVpTimer, so the field initializer's true is always replaced by
    /// the argument; the parameterless constructor passes false.
    /// </summary>
    public BaseView(bool cancelVpTimer)
    {
        _cancelVpTimer = cancelVpTimer;
    }
    public BaseView() : this(false)
    {
    }

    /// <summary>
    /// Without a bundle, the prefab is loaded synchronously and passed straight on, and it is null
    /// when nothing exists at the path. With a bundle, OnResourceLoaded runs as the ResourceManager
    /// callback instead.
    /// </summary>
    public void CreateUi(string resourceName, bool fromBundle = false)
    {
        m_resName = resourceName;
        // build fileId
        m_fileId = "Prefabs/UI/" + resourceName;
        m_fromBundle = fromBundle;
        if (m_fromBundle)
        {
            MonoSingleton<ResourceManager>.Instance.RequestLoadBundle(FileIdType.UI, m_resName, OnResourceLoaded);
        }
        else
            OnResourceLoaded(m_fileId, m_resName, Resources.Load<GameObject>(m_fileId));
    }
    /// <summary>
    /// In bundle mode the go argument is not used, and the instance comes from
    /// InstantiateBundleResource by resource name. Scale and position are reset after reparenting
    /// because assigning Transform.parent keeps the world transform.
    /// </summary>
    public virtual void OnResourceLoaded(string strFileID, string strResourceName, UnityEngine.Object go)
    {
        if (m_fromBundle)
            UiGameObject = MonoSingleton<ResourceManager>.Instance.InstantiateBundleResource(FileIdType.UI, m_resName);
        else
            UiGameObject = GameObject.Instantiate(go as GameObject);
        UiTransform = UiGameObject.transform;
        UiTransform.parent = Singleton<ViewManager>.Instance.UiRooTransform;
        UiTransform.localScale = Vector3.one;
        UiTransform.localPosition = Vector3.zero;
        InitComplete();
    }
    protected void InitComplete()
    {
        // Buttons under inactive objects are skipped because includeInactive is not passed.
        // Assigning onClick replaces any handler already on the listener.
        UIButton[] uiWidgets = UiTransform.GetComponentsInChildren<UIButton>();
        for (int i = 0; i < uiWidgets.Length; i++)
        {
            UIEventListener uiEnvent = uiWidgets[i].gameObject.AddMissingComponent<UIEventListener>();
            uiEnvent.onClick = OnClickHandler;
        }
    }
    //eaach child need to override this methods
    protected virtual void OnClickHandler(GameObject go)
    {
        SoundManager.Instance.PlayAudioEffect("10001-ui-dianji", 1);
    }
    public virtual void CloseView(bool dispose = true)
    {
        // Unity's bool conversion also treats a destroyed instance as missing. With dispose false
        // the instance is only hidden, so OpenView can reactivate it. After it is destroyed,
        // OpenView's null check sees the destroyed object as null and calls Init again.
        if (!IsOpened || !UiGameObject)
            return;
        IsOpened = false;
        if (!dispose)
        {
            UiGameObject.SetActive(false);
        }
        else
        {
            if (m_fromBundle)
                MonoSingleton<ResourceManager>.Instance.ReleaseResource(UiGameObject);
            GameObject.Destroy(UiGameObject);
        }
        if (_cancelVpTimer)
            vp_Timer.CancelAll();
    }
    /// <summary>
    /// Opens the ui.
    /// </summary>
    public virtual void OpenView()
    {
        if (IsOpened)
            return;
        if (UiGameObject != null)
            UiGameObject.SetActive(true);
        else
            Init();
        // ActiveView runs while IsOpened is still false.
        ActiveView();
        IsOpened = true;
    }

    public virtual void InactiveView()
    {
    }

    public virtual void ActiveView()
    {

    }

    public void SetTextVualeNull(Transform trans)
    {
        UIInput[] input = trans.GetComponentsInChildren<UIInput>(true);
        foreach (var m in input)
        {
            m.value = string.Empty;
        }
    }

    public bool IsNumberic(string message)
    {
        // "42" matches, while "", "-5" and "1.5" do not; in .NET, \d also accepts non-ASCII
        // digits.
        Regex rex = new Regex(@"^\d+$");
        if (rex.IsMatch(message))/*判断是否为数字是数字返回ture,不是数字返回FALSE*/
        {
            return true;
        }
        return false;
    }


    protected void SetUIIDS(string widgetPath, int langID, params string[] argus)
    {
        MultiLangHelper.SetUIIDS(UiTransform, widgetPath, langID, argus);
    }

    protected void SetUIIDS(UILabel lbl, int langID, params string[] argus)
    {
        IDS_Type ids_Type;
        string str = MultiLangHelper.GetUIInfo(langID, out ids_Type, argus);
        // Pic entries leave the label untouched.
        switch (ids_Type)
        {
            case IDS_Type.Txt:
                lbl.trueTypeFont = MonoSingleton<AppManager>.Instance.GetFont();
                lbl.text = str;
                break;
            case IDS_Type.Pic:
                break;
        }
    }

    public string GetUIInfo(int langID, params object[] argus)
    {
        return MultiLangHelper.GetUIInfo(langID, argus);
    }

    protected abstract void Init();
    protected abstract void SetIDS();
}
