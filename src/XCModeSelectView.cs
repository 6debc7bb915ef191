/*
 * Shows a two-choice mode screen, normal or health, and keeps the choice in
 * XiaoCManager.Instance.IsNormalMode, which all three click handlers and RefreshMode share. Init
 * builds the UI, forces normal mode, caches the button images and wires the handlers. The mode
 * buttons flip the flag and redraw. The start button closes the view and reports the choice to the
 * login callback stored in the manager.
 */
using UnityEngine;
using U = UnityEngine.UI;

public class XCModeSelectView : UGUIBaseView
{
    U.Button SelectModeBtn;
    U.Text Msg;
    U.Button normalModeBtn;
    U.Button healthModeBtn;
    /// <summary>
    /// Indexes 0 and 1 are the normal button's Image and Image_h children, and 2 and 3 are the
    /// health button's; RefreshMode relies on this order to toggle them in pairs.
    /// </summary>
    U.Image[] images;
    public XCModeSelectView() { }
    protected override void Init()
    {
        CreateUi("XCModeSelect");
        // The shared flag is reset each time Init runs, so the screen always opens on normal mode
        // whatever was chosen before.
        XiaoCManager.Instance.IsNormalMode = true;
        Msg = UiTransform.Find("Root/Msg/Msg").GetComponent<U.Text>();
        normalModeBtn = UiTransform.Find("Root/NormalMode").GetComponent<U.Button>();
        healthModeBtn = UiTransform.Find("Root/HealthMode").GetComponent<U.Button>();
        SelectModeBtn = UiTransform.Find("Root/SelectModeBtn").GetComponent<U.Button>();
        images = new U.Image[4];
        images[0] = normalModeBtn.transform.Find("Image").GetComponent<U.Image>();
        images[1] = normalModeBtn.transform.Find("Image_h").GetComponent<U.Image>();
        images[2] = healthModeBtn.transform.Find("Image").GetComponent<U.Image>();
        images[3] = healthModeBtn.transform.Find("Image_h").GetComponent<U.Image>();
        RefreshMode();
        normalModeBtn.onClick.AddListener(() =>
        {
            if (!XiaoCManager.Instance.IsNormalMode)
            {
                XiaoCManager.Instance.IsNormalMode = true;
                RefreshMode();
            }
        });
        healthModeBtn.onClick.AddListener(() =>
        {
            if (XiaoCManager.Instance.IsNormalMode)
            {
                XiaoCManager.Instance.IsNormalMode = false;
                RefreshMode();
            }
        });
        SelectModeBtn.onClick.AddListener(() =>
        {
            // The callback gets true when health mode was picked, because it is passed the negated
            // flag; it is skipped when OpenLoginView never stored one.
            CloseView(true);
            if (XiaoCManager.Instance.OnLoginSuccessHandler != null)
            {
                XiaoCManager.Instance.OnLoginSuccessHandler(!XiaoCManager.Instance.IsNormalMode);
            }
        });
        SetIDS();
    }

    private void RefreshMode()
    {
        images[1].enabled =images[2].enabled = XiaoCManager.Instance.IsNormalMode;
        images[0].enabled=images[3].enabled = !XiaoCManager.Instance.IsNormalMode;
        if (XiaoCManager.Instance.IsNormalMode)
        {
            SetUIIDS(Msg, (int)INT_TEXT.normal_hit_mode);
        }
        else
        {
            SetUIIDS(Msg, (int)INT_TEXT.health_hit_mode);
        }
    }

    protected override void SetIDS()
    {
        SetUIIDS("Root/NormalMode/Text", (int)INT_TEXT.normal_hit_mode);
        SetUIIDS("Root/HealthMode/Text", (int)INT_TEXT.health_hit_mode);
        SetUIIDS(Msg, (int)(XiaoCManager.Instance.IsNormalMode ? INT_TEXT.normal_hit_mode : INT_TEXT.health_hit_mode));
        SetUIIDS("Root/SelectModeBtn/Text", (int)INT_TEXT.Start);
    }
}
