/*
 * Loads the "StartView" UI. Once its resource has loaded, the view finds the Title and Content
 * labels and binds them to text ids 157 and 158. Clicks and opening are handed straight to
 * BaseView.
 */
using UnityEngine;

public class StartView : BaseView
{
    UILabel Title;
    UILabel Content;
    int currStep;
    public StartView() { }

    protected override void Init()
    {
        CreateUi("StartView");
    }

    public override void OnResourceLoaded(string strFileID, string strResourceName, UnityEngine.Object go)
    {
        base.OnResourceLoaded(strFileID, strResourceName, go);
        Title = UiTransform.Find("Title").GetComponent<UILabel>();
        Content = UiTransform.Find("Content").GetComponent<UILabel>();
        SetIDS();
    }

    protected override void SetIDS()
    {
        SetUIIDS(Title, 157);
        SetUIIDS(Content, 158);
    }

    protected override void OnClickHandler(GameObject go)
    {
        base.OnClickHandler(go);
    }

    public override void OpenView()
    {
        base.OpenView();
    }
}
