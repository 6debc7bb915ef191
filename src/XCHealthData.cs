using System;

/// <summary>
/// The XiaoC health-data screen (UGUIViewType.XiaoXHealthData). Its screen comes with the issue
/// that runs it.
/// </summary>
public class XCHealthData : UGUIBaseView
{
    public XCHealthData() { }

    protected override void Init()
    {
    }

    protected override void SetIDS()
    {
    }

    public void SetHealthData(int waist, int neck, int shoulder, Action closeCB)
    {
    }
}
