/// <summary>
/// Creates the WaitLoadView UI in Init and forwards cancelVPTimer to BaseView. Its CloseView
/// defaults to dispose false, unlike TankView's true.
/// </summary>
public class WaitLoadView : BaseView
{
    public WaitLoadView(bool cancelVPTimer) : base(cancelVPTimer)
	{
	}

	protected override void Init()
	{
		this.CreateUi("WaitLoadView", false);
		this.SetIDS();
	}

	protected override void SetIDS()
	{
	}

	public override void OpenView()
	{
		base.OpenView();
	}

	public override void CloseView(bool dispose = false)
	{
		base.CloseView(dispose);
	}
}
