/*
 * Shows a three-step help screen built from the same kind of lobby widgets. Each click on Mask
 * moves to the next step and wraps from the third back to the first, showing only that step's
 * panel. BackBtn closes the view. The labels get text ids, several of them shared with
 * FieldrunnersView's lobby so the pictured buttons read the same.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HelpView : BaseView
{
	private GameObject BackBtn;
	private GameObject Mask;
	private GameObject Step1;
	private GameObject Step2;
	private GameObject Step3;

	private UILabel Step1Label1;
	private UILabel Step1Label2;

	private UILabel Step2Label2;
	private UILabel Step2Xuanzhe;
	private UILabel Step2Chuangjian;
	private UILabel Step2Chazhao;

	private UILabel Step3Label2;
	private UILabel Step3Xuanzhe;
	private UILabel Step3Chuangjian;
	private UILabel Step3Chazhao;
	private UILabel Step3Fangjian;
	private UILabel Step3Jiaru;


	/// <summary>
	/// Index of the visible step, always 0, 1 or 2.
	/// </summary>
	private int currStep;
	public HelpView()
	{
	
	}

	protected override void Init()
	{
		CreateUi("HelpView", true);
	}

	public override void OnResourceLoaded(string strFileID, string strResourceName, UnityEngine.Object go)
	{
		base.OnResourceLoaded(strFileID, strResourceName, go);
		// A reopened view builds a fresh UI that shows Step1.
		currStep = 0;
		BackBtn = UiTransform.Find("TopLeft/BackBtn").gameObject;
		Mask = UiTransform.Find("Mask").gameObject;

		Step1 = UiTransform.Find("Step1").gameObject;
		Step2 = UiTransform.Find("Step2").gameObject;
		Step3 = UiTransform.Find("Step3").gameObject;

		Step1Label1 = UiTransform.Find("Step1/Label1").GetComponent<UILabel>();
		Step1Label2 = UiTransform.Find("Step1/Label2").GetComponent<UILabel>();

		Step2Label2 = UiTransform.Find("Step2/Label2").GetComponent<UILabel>();
		Step2Xuanzhe = UiTransform.Find("Step2/Bg/Label").GetComponent<UILabel>();
		Step2Chuangjian = UiTransform.Find("Step2/StartHost/Label").GetComponent<UILabel>();
		Step2Chazhao = UiTransform.Find("Step2/DiscoveryBtn/Label").GetComponent<UILabel>();

		Step3Label2 = UiTransform.Find("Step3/Label2").GetComponent<UILabel>();
		Step3Xuanzhe = UiTransform.Find("Step3/Bg/Label").GetComponent<UILabel>();
		Step3Chuangjian = UiTransform.Find("Step3/StartHost/Label").GetComponent<UILabel>();
		Step3Chazhao = UiTransform.Find("Step3/DiscoveryBtn/Label").GetComponent<UILabel>();
		Step3Fangjian = UiTransform.Find("Step3/Room/Grid/ShotRoomInfoItem/RoomLabel").GetComponent<UILabel>();
		Step3Jiaru = UiTransform.Find("Step3/Room/Grid/ShotRoomInfoItem/JoinBtn/Label").GetComponent<UILabel>();

		SetIDS();
}

	protected override void SetIDS()
	{
		// Step2 and Step3 reuse the lobby's own text ids for their pictured Bg, StartHost and
		// DiscoveryBtn labels.
		SetUIIDS(Step1Label1, (int)UIIdType.HelpView_600007);
		SetUIIDS(Step1Label2, (int)UIIdType.HelpView_600006);
		SetUIIDS(Step2Label2, (int)UIIdType.HelpView_600008);
		SetUIIDS(Step2Xuanzhe, (int)UIIdType.FieldrunnersView_600018);
		SetUIIDS(Step2Chuangjian, (int)UIIdType.FieldrunnersView_600019);
		SetUIIDS(Step2Chazhao, (int)UIIdType.FieldrunnersView_600020);
		SetUIIDS(Step3Label2, (int)UIIdType.HelpView_600009);
		SetUIIDS(Step3Xuanzhe, (int)UIIdType.FieldrunnersView_600018);
		SetUIIDS(Step3Chuangjian, (int)UIIdType.FieldrunnersView_600019);
		SetUIIDS(Step3Chazhao, (int)UIIdType.FieldrunnersView_600020);
		// "1" is passed into the Out_600009 text, so the sample room row shows room 1.
		SetUIIDS(Step3Fangjian, (int)UIIdType.Out_600009, "1");
		SetUIIDS(Step3Jiaru, (int)UIIdType.FieldrunnersView_600021);
	}

	protected override void OnClickHandler (GameObject go)
	{
		base.OnClickHandler (go);
		if (go == BackBtn)
		{
			CloseView();
		}
		else if(go == Mask)
		{
			Debug.Log(currStep);
			// Example: from step 2 the counter becomes 3 and wraps to 0, so Step1 is shown again.
			currStep++;
			if(currStep >= 3)
			{
				currStep = 0;
			}
			// Exactly one step panel is active after each click.
			Step1.SetActive(currStep == 0);
			Step2.SetActive(currStep == 1);
			Step3.SetActive(currStep == 2);
		}	
	}

	public override void OpenView()
	{
		base.OpenView();
	}
}
