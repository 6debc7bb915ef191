/// <summary>
/// The XiaoC sign-in screen (UGUIViewType.XiaoCLogin). Its screen comes with the issue that runs it.
/// </summary>
public class XCLoginView : UGUIBaseView
{
    public XCLoginView() { }

    protected override void Init()
    {
    }

    protected override void SetIDS()
    {
    }
}
