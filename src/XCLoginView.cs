using U = UnityEngine.UI;

/// <summary>
/// The XiaoC sign-in screen (UGUIViewType.XiaoCLogin): account and password, account login, or quick
/// (APP-authorized) login with the account the XiaoC SDK holds. An empty field or a refused login shows
/// its text in the XiaoC message; a good login closes the screen and calls OnLoginSuccessHandler.
/// </summary>
public class XCLoginView : UGUIBaseView
{
    U.InputField account;
    U.InputField password;

    public XCLoginView() { }

    protected override void Init()
    {
        CreateUi("XCLogin");
        account = UiTransform.Find("Root/Account").GetComponent<U.InputField>();
        password = UiTransform.Find("Root/Password").GetComponent<U.InputField>();
        UiTransform.Find("Root/LoginBtn").GetComponent<U.Button>().onClick.AddListener(() => Login(account.text, password.text));
        UiTransform.Find("Root/QuickLoginBtn").GetComponent<U.Button>().onClick.AddListener(() =>
        {
            LoginPanel panel = XiaoCManager.Instance.LoginPanel;
            Login(panel.account, panel.password);
        });
        SetIDS();
    }

    private void Login(string name, string pass)
    {
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(pass))
        {
            ShowMsg(37);
        }
        else if (!XiaoCManager.Instance.LoginPanel.Login(name, pass))
        {
            ShowMsg(36);
        }
        else
        {
            UGUIViewManager.Instance.CloseView(UGUIViewType.XiaoCMsg);
            UGUIViewManager.Instance.CloseView(UGUIViewType);
            if (XiaoCManager.Instance.OnLoginSuccessHandler != null)
            {
                XiaoCManager.Instance.OnLoginSuccessHandler(true);
            }
        }
    }

    private void ShowMsg(int id)
    {
        ((XCPopUpMsg)UGUIViewManager.Instance.OpenView(UGUIViewType.XiaoCMsg, false)).SetMsg(IDSSetting.GetUIIDS(id));
    }

    protected override void SetIDS()
    {
        SetUIIDS("Root/Title", 29);
        SetUIIDS("Root/Tips", 32);
        SetUIIDS("Root/Account/Label", 27);
        SetUIIDS("Root/Password/Label", 28);
        SetUIIDS("Root/LoginBtn/Text", 30);
        SetUIIDS("Root/QuickLoginBtn/Text", 31);
    }
}
