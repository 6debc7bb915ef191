/*
 * Loading screen that shows progress as a percentage label.
 */
using UnityEngine;

/// <summary>
///加载loading界面
/// </summary>
public class LoadingView : BaseView
{
    private UILabel Label;

    protected override void Init()
    {
        Time.timeScale = 1;
        CreateUi(GetType().Name);
        Label = UiTransform.Find("Label").GetComponent<UILabel>();
    }

    protected override void SetIDS()
    {
    }

    public void Update(float fillAmount)
    {
        // Values above 1 are capped, so 1.2 shows as 100.0 percent and 0.456 as 45.6 percent.
        Label.text = string.Format("{0:P1}", fillAmount >= 1 ? 1 : fillAmount);
    }
}
