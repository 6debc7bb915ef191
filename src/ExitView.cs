/*
 * Confirmation dialog for leaving the application. Init asks CreateUi for the "ExitView" UI. When
 * the resource arrives, OnResourceLoaded finds the labels and buttons under the loaded transform
 * and fills in their texts. A click on the confirm button quits the application, and a click on
 * the cancel button closes the view.
 */
using UnityEngine;
public class ExitView : BaseView
{
    private UILabel msgLabel;
    private UILabel titleLabel;
    private UILabel sureLabel;
    private UILabel cancelLabel;

    private GameObject sureButton;
    private GameObject cancelButton;

    protected override void Init()
    {
        CreateUi("ExitView", true);
    }

    public override void OnResourceLoaded(string strFileID, string strResourceName, Object go)
    {
        base.OnResourceLoaded(strFileID, strResourceName, go);
        
        // These lookups go through UiTransform, so they can only run after the base handler has
        // handled the loaded object. A renamed child makes Find return null, and the GetComponent
        // call on it then throws.
        msgLabel = this.UiTransform.Find("center/message/context").GetComponent<UILabel>();
        titleLabel = this.UiTransform.Find("center/title").GetComponent<UILabel>();
        sureLabel = this.UiTransform.Find("center/surebutton/label").GetComponent<UILabel>();
        cancelLabel = this.UiTransform.Find("center/cancelbutton/label").GetComponent<UILabel>();

        sureButton = this.UiTransform.Find("center/surebutton").gameObject;
        cancelButton = this.UiTransform.Find("center/cancelbutton").gameObject;

        // SetIDS runs last because it writes into the label fields found above.
        SetIDS();
    }

    protected override void SetIDS()
    {
        // Each label gets its localized text from a numeric text id.
        SetUIIDS(msgLabel, 152);
        SetUIIDS(titleLabel, 155);
        SetUIIDS(sureLabel, 153);
        SetUIIDS(cancelLabel, 154);
    }

    protected override void OnClickHandler(GameObject go)
    {
        base.OnClickHandler(go);
        if(go == sureButton)
        {
            // Application.Quit is ignored inside the Unity Editor, so there only the log line
            // shows the click.
            Application.Quit();
            Debug.Log("Quit");
        }
        else if(go == cancelButton)
        {
            CloseView(true);
        }
    }

    public override void OpenView()
    {
        base.OpenView();
    }
}
