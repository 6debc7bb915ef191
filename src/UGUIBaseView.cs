/*
 * Base for panels. A subclass's Init calls CreateUi, which loads "ArGun/<name>" from Resources,
 * instantiates it under the manager's UI root and keeps its Transform. OpenView runs Init only
 * when no live instance exists and otherwise reactivates the hidden one. CloseView either hides or
 * destroys the instance, and IsOpened tracks the result.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ui窗口基类
/// </summary>
public abstract class UGUIBaseView
{
    protected bool BtnProcessing = false;
    protected string m_fileId;
    protected string m_resName;
    protected bool m_fromBundle;

    public UGUIBaseView ParentView;

    #region 属性 UGUIViewType
    public bool IsOpened;
    public UGUIViewType UGUIViewType;
    #endregion
    public Transform UiTransform { get; private set; }
    private GameObject UiGameObject;

    public void CreateUi(string resourceName)
    {
        m_resName = resourceName;
        m_fileId = string.Format("ArGun/{0}", resourceName);
        GameObject prefab = Resources.Load<GameObject>(m_fileId);
        OnResourceLoaded(prefab);
    }

    public virtual void OnResourceLoaded(GameObject go)
    {
        UiGameObject = GameObject.Instantiate(go);
        UiTransform = UiGameObject.transform;
        // Assigning the parent keeps the world position, so the scale and local position are reset
        // next to line the panel up with the root.
        UiTransform.parent = UGUIViewManager.Instance.UiRooTransform;
        UiTransform.localScale = Vector3.one;
        UiTransform.localPosition = Vector3.zero;
    }

    public virtual void CloseView(bool dispose = true)
    {
        if (!dispose)
        {
            if (IsOpened && UiGameObject)
            {
                IsOpened = false;
                UiGameObject.SetActive(false);
            }
        }
        else
        {
            IsOpened = false;
            // The reference is kept, but once the object is destroyed Unity's null check reports
            // null, so a later OpenView runs Init and builds a new instance.
            GameObject.Destroy(UiGameObject);
        }
    }

    public virtual void OpenView()
    {
        if (IsOpened)
            return;
        if (UiGameObject != null)
        {
            UiGameObject.SetActive(true);
        }
        else
        {
            Init();
        }
        ActiveView();
        IsOpened = true;
    }

    public virtual void InactiveView()
    {
    }

    public virtual void ActiveView()
    {
    }

    protected abstract void Init();


    protected abstract void SetIDS();

    protected void SetUIIDS(string widgetPath, int langID,params object[] argus)
    {
        Text lbl = UiTransform.Find(widgetPath).GetComponent<Text>();
        SetUIIDS(lbl, langID, argus);
    }

    protected void SetUIIDS(Text lbl, int langID,params object[] argus)
    {
        string ids = IDSSetting.GetUIIDS(langID);
        // The localized string is a format pattern, so its placeholders need matching argus and
        // any literal braces must be doubled; otherwise string.Format throws FormatException.
        ids = string.Format(ids, argus);
        lbl.text = ids;
    }
}
