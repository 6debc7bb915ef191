/*
 * Runs the settings screen. It builds the UI, shows three on/off toggles that mirror GameConfig
 * flags, and fills a language popup with one label per language. Choosing a label sets
 * AppManager's language, saves it to PlayerPrefs, and relabels both this view and the main view.
 * Clicking a toggle flips its flag and then redraws that toggle.
 */
using UnityEngine;

public class ConfigView : BaseView {

	GameObject SoundSwithBtn;

	GameObject VibrateSwithBtn;

	GameObject HuandanSwithBtn;

	GameObject BackBtn;

	UIPopupList langPopup;

	/// <summary>
	/// idsText1 to idsText8 keep the popup labels so OnSelectLang can map the chosen text back to a
	/// language. The match is by string, so if two languages had the same label, the earlier one
	/// would win.
	/// </summary>
	private string idsText1 = string.Empty;

	private string idsText2 = string.Empty;

	private string idsText3 = string.Empty;

	private string idsText4 = string.Empty;

	private string idsText5 = string.Empty;

	private string idsText6 = string.Empty;

	private string idsText7 = string.Empty;

	private string idsText8 = string.Empty;

	protected override void Init ()
	{
		// CreateUi must run first because every Find below resolves against UiTransform.
		base.CreateUi ("ConfigView", false);

		langPopup = UiTransform.Find ("Center/LangList").GetComponent<UIPopupList> ();
		SoundSwithBtn = UiTransform.Find ("Center/SoundSwith").gameObject;
		VibrateSwithBtn = UiTransform.Find ("Center/VibrateSwith").gameObject;
		HuandanSwithBtn = UiTransform.Find ("Center/HuandanSwith").gameObject;
		BackBtn = UiTransform.Find ("TopLeft/BackBtn").gameObject;
		// Draws each toggle from the stored GameConfig flags before the user can click anything.
		SoundSwithHandler ();
		VibrateSwithHandler ();
		HuandanSwithHandler ();
		IDS_Type idsType;
		// Reads entry 36 once per language and adds each result as a popup item. The order is CN,
		// EN, KR, RU, SP, JP, PN, RO, which matches the order of checks in OnSelectLang.
		this.idsText1 = ConfigManager.Instance.MultiLanguageDataTable.GetLanguageData (36, IDS.CN,out idsType);
		langPopup.AddItem (this.idsText1);
		this.idsText2 = ConfigManager.Instance.MultiLanguageDataTable.GetLanguageData (36, IDS.EN,out idsType);
		langPopup.AddItem (this.idsText2);
		this.idsText3 = ConfigManager.Instance.MultiLanguageDataTable.GetLanguageData (36, IDS.KR,out idsType);
		langPopup.AddItem (this.idsText3);
		this.idsText4 = ConfigManager.Instance.MultiLanguageDataTable.GetLanguageData (36, IDS.RU,out idsType);
		langPopup.AddItem (this.idsText4);
		this.idsText5 = ConfigManager.Instance.MultiLanguageDataTable.GetLanguageData (36, IDS.SP,out idsType);
		langPopup.AddItem (this.idsText5);
		this.idsText6 = ConfigManager.Instance.MultiLanguageDataTable.GetLanguageData (36, IDS.JP,out idsType);
		langPopup.AddItem (this.idsText6);
		this.idsText7 = ConfigManager.Instance.MultiLanguageDataTable.GetLanguageData (36, IDS.PN,out idsType);
		langPopup.AddItem (this.idsText7);
		this.idsText8 = ConfigManager.Instance.MultiLanguageDataTable.GetLanguageData (36, IDS.RO,out idsType);
		langPopup.AddItem (this.idsText8);
		// Preselects the label for the current AppManager.Instance.IDS. The onChange delegate is
		// added only after this line, so this assignment does not reach OnSelectLang through it.
		this.langPopup.value = ConfigManager.Instance.MultiLanguageDataTable.GetLanguageData (36, AppManager.Instance.IDS,out idsType);
		EventDelegate.Add (this.langPopup.onChange, new EventDelegate.Callback (OnSelectLang));
		SetIDS ();
	}

	protected override void SetIDS ()
	{
		base.SetUIIDS ("Center/Title/Label", 35);
		base.SetUIIDS ("Center/YuyanLabel", 14);
		base.SetUIIDS ("Center/SoundSwith/Label", 33);
		base.SetUIIDS ("Center/VibrateSwith/Label", 34);
		base.SetUIIDS ("Center/HuandanSwith/Label", 156);	
	}

	void SoundSwithHandler ()
	{
		// A single flag, OpenSFX, drives both background music and sound effects. The method then
		// shows only the matching On or Off child.
		SoundManager.Instance.bTurnOnBGM = GameConfig.OpenSFX;
		SoundManager.Instance.bTurnOnSoundEffect = GameConfig.OpenSFX;
		SoundSwithBtn.transform.Find ("On").gameObject.SetActive (GameConfig.OpenSFX);
		SoundSwithBtn.transform.Find ("Off").gameObject.SetActive (!GameConfig.OpenSFX);
	}

	void VibrateSwithHandler ()
	{
		VibrateSwithBtn.transform.Find ("On").gameObject.SetActive (GameConfig.OpenVibrate);
		VibrateSwithBtn.transform.Find ("Off").gameObject.SetActive (!GameConfig.OpenVibrate);
	}

	void HuandanSwithHandler ()
	{
		HuandanSwithBtn.transform.Find ("On").gameObject.SetActive (GameConfig.OpenHuandan);
		HuandanSwithBtn.transform.Find ("Off").gameObject.SetActive (!GameConfig.OpenHuandan);
	}

	void OnSelectLang ()
	{
		Debug.Log ("OnSelectLang" + langPopup.value);
		// If no stored label matches, IDS keeps its old value, yet it is still written to
		// PlayerPrefs and the labels are refreshed.
		if (langPopup.value == idsText1) {
			AppManager.Instance.IDS = IDS.CN;
		} else if (langPopup.value == idsText2) {
			AppManager.Instance.IDS = IDS.EN;
		} else if (langPopup.value == idsText3) {
			AppManager.Instance.IDS = IDS.KR;
		} else if (langPopup.value == idsText4) {
			AppManager.Instance.IDS = IDS.RU;
		}else if (langPopup.value == idsText5) {
			AppManager.Instance.IDS = IDS.SP;
		}else if (langPopup.value == idsText6) {
			AppManager.Instance.IDS = IDS.JP;
		}else if (langPopup.value == idsText7) {
			AppManager.Instance.IDS = IDS.PN;
		}else if (langPopup.value == idsText8) {
			AppManager.Instance.IDS = IDS.RO;
		}
		// Saves the language as its enum integer under the key "IDS".
		PlayerPrefs.SetInt ("IDS", (int)AppManager.Instance.IDS);
		SetIDS ();
		
		// Relabels the main view as well so it matches the newly chosen language.
		MainView mainView = Singleton<ViewManager>.Instance.GetView (ViewType.MainView) as MainView;
		mainView.UpdateLang ();
	}

	protected override void OnClickHandler (GameObject go)
	{
		// The base handler runs for every click, and then at most one branch below matches.
		base.OnClickHandler (go);
		if (go == SoundSwithBtn)
        {
            // Each toggle branch flips its flag and then calls its handler, which keeps the On and
            // Off children in step with the flag.
            GameConfig.OpenSFX = !GameConfig.OpenSFX;
            SoundSwithHandler();
        }
        else if (go == VibrateSwithBtn)
        {
            GameConfig.OpenVibrate = !GameConfig.OpenVibrate;
            VibrateSwithHandler();
        }
        else if (go == HuandanSwithBtn)
        {
            GameConfig.OpenHuandan = !GameConfig.OpenHuandan;
            HuandanSwithHandler();
        }
        else if (go == BackBtn)
        {

            this.CloseView(true);
        }
	}
}
